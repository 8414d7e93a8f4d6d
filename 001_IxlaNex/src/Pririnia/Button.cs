/*
 * Draws a round button onto the Graphics of the Pririnia instance passed in, and tracks a
 * press-and-fade state from mouse events. Draw fits a square into the control's bounds and paints
 * a background disc. On top it paints a foreground whose look depends on Enabled, Checked and
 * whether the owner's InputControl is this button, then the press overlay, and last either the
 * Image or one vector icon chosen by Icon. MouseDown, MouseUp and MouseLeave only set flags and
 * the fade end time. Draw reads these against pririnia.Time and clears them once the fade is over,
 * so the animation moves forward only as Draw is called.
 */
using System.Drawing; 
using System.Drawing.Drawing2D; 
using IxlaNex; 

namespace Pririnia
{
 /// <summary>
 /// Apart from BackColor, every colour and brush comes from the Pririnia instance passed to Draw,
 /// so buttons drawn with the same instance share one theme.
 /// </summary>
 public class Button : Control
 {
  /// <summary>
  /// Used only when OverrideBackColor is set; it and its lighter variant then replace
  /// ButtonBackground and the colour of ButtonSelectedBrush.
  /// </summary>
  private Color m_backColor;
  private bool m_drawImage = false;
  private Image m_image = null;
  private bool m_overrideBackColor = false;
  /// <summary>
  /// A checked button skips both foreground branches and the press overlay, so only the background
  /// disc and the icon or image are drawn.
  /// </summary>
  private bool m_checked = false;
  /// <summary>
  /// Length of the release fade, in the units of Pririnia.Time.
  /// </summary>
  private float m_mouseUpFadeTime = 0.3f;
  /// <summary>
  /// Set by MouseUp while the release fade runs; it and m_mouseDown are cleared by Draw when the
  /// fade ends, or at once by MouseLeave.
  /// </summary>
  private bool m_mouseUp = false;
  private bool m_mouseDown = false;
  /// <summary>
  /// Holds the moment the fade ends, not the moment of release: MouseUp stores Time plus
  /// m_mouseUpFadeTime.
  /// </summary>
  private float m_mouseUpTime = 0;

  private ICON_TYPE m_icon = ICON_TYPE.PLAY;

  public enum ICON_TYPE { PLAY, STOP, NEXT, PREVIOUS, LAST, FIRST, RECORD, DELETE, CURSOR, NEW, MOVE, ZOOM_IN, ZOOM_OUT, PAUSE, PREVIEW, ADD_KEY, DELETE_KEY };

  public ICON_TYPE Icon { get { return m_icon; } set { m_icon = value; } }
  public bool Checked { get { return m_checked; } set { m_checked = value; } }
  public bool OverrideBackColor { get { return m_overrideBackColor; } set { m_overrideBackColor = value; } }

  public Color BackColor { get { return m_backColor; } set { m_backColor = value; } }

  /// <summary>
  /// When true, Draw shows Image in place of the icon, and shows nothing in the middle if Image is
  /// null.
  /// </summary>
  public bool DrawImage { get { return m_drawImage; } set { m_drawImage = value; } }
  public Image Image { get { return m_image; } set { m_image = value; } }  
  
  public Button()
  {
  }

  public override void Draw(Pririnia pririnia, Graphics g)
  {
   base.Draw(pririnia, g);
   // Asking for a 100x100 frame yields the largest centred square that fits Width x Height with a
   // one-pixel margin. For 60 x 40, r is 39 x 39 at X = 10.5, Y = 0.5. r is relative to the
   // control, so every drawing call adds Left and Top.
   RectangleF r = Utils.ComputeRenderRect(100, 100, (int)Width, (int)Height);

   // Ends the fade once Time passes its end time. This must run before the overlay below, whose
   // alpha 255 * (m_mouseUpTime - Time) / fade time would otherwise go negative, and
   // Color.FromArgb rejects an alpha below 0.
   if (m_mouseUp && pririnia.Time - m_mouseUpTime > 0)
   {
    m_mouseDown = false;
    m_mouseUp = false; 
   }

   // One twentieth of the diameter. Each foreground disc is r.Width - 5 * line, 75% of the
   // diameter, one at offset line and one at offset 4 * line. For a 40-pixel button line is 2 and
   // the discs are 30 pixels wide at offsets 2 and 8.
   float line = r.Width/20;

   // Hintergrund 
   g.FillEllipse(new SolidBrush(pririnia.ButtonBackColor), Left + r.X, Top + r.Y, r.Width, r.Height);
   // Vordergrund 
   if (Enabled && !m_checked)
   {
     
     // Hervorgehobener Button 
     if (pririnia.InputControl != this)
     {
       // Not the input control: a base disc at the upper-left offset, a highlight on it fading
       // from the lighter colour to transparent, then a second base disc at the lower-right offset
       // covering most of it, which leaves a lit crescent.
       if (m_overrideBackColor)
       {
         Brush b2 = new SolidBrush(m_backColor);
         // Each channel moves halfway to 255: (200, 0, 100) becomes (227, 127, 177).
         Color inner = Utils.GetLighterColor(m_backColor);
         g.FillEllipse(b2, Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
         gp.AddEllipse(Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.PathGradientBrush gb = new System.Drawing.Drawing2D.PathGradientBrush(gp);
         gb.CenterColor = inner;
         // The centre uses r.Width for both axes, which equals the disc height because r is
         // square.
         gb.CenterPoint = new PointF(Left + r.X + line + (r.Width - 5 * line) / 2, Top + r.Y + line + (r.Width - 5 * line) / 2);
         gb.SurroundColors = new Color[] { Color.Transparent };
         gb.FocusScales = new PointF(0.7f, 0.7f);
         g.FillPath(gb, gp);
         g.FillEllipse(b2, Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
       }
       else
       {
         // Same layering with the shared ButtonBackground; the cast requires ButtonSelectedBrush
         // to be a SolidBrush.
         g.FillEllipse(pririnia.ButtonBackground, Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
         gp.AddEllipse(Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.PathGradientBrush gb = new System.Drawing.Drawing2D.PathGradientBrush(gp);
         gb.CenterColor = ((SolidBrush)pririnia.ButtonSelectedBrush).Color;
         gb.CenterPoint = new PointF(Left + r.X + line + (r.Width - 5 * line) / 2, Top + r.Y + line + (r.Width - 5 * line) / 2);
         gb.SurroundColors = new Color[] { Color.Transparent };
         gb.FocusScales = new PointF(0.7f, 0.7f);
         g.FillPath(gb, gp);
         g.FillEllipse(pririnia.ButtonBackground, Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
       }
     }
      // Gedrückter Button 
      else
      {
       // This button is the input control: both discs are drawn and the gradient goes on the
       // lower-right one, transparent in the middle and coloured at the rim, so the glow sits on
       // the edge.
       if (m_overrideBackColor)
       {
         Brush b2 = new SolidBrush(m_backColor);
         Color inner = Utils.GetLighterColor(m_backColor);
         g.FillEllipse(b2, Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         g.FillEllipse(b2, Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
         gp.AddEllipse(Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.PathGradientBrush gb = new System.Drawing.Drawing2D.PathGradientBrush(gp);
         gb.CenterColor = Color.Transparent;
         gb.CenterPoint = new PointF(Left + r.X + line + (r.Width - 5 * line) / 2, Top + r.Y + line + (r.Width - 5 * line) / 2);
         gb.SurroundColors = new Color[] { inner };
         // A focus of 0.1 shrinks the transparent core so the gradient spans nearly the whole
         // disc; the other states use 0.7, keeping their highlight centre wide.
         gb.FocusScales = new PointF(0.1f, 0.1f);
         g.FillPath(gb, gp);
       }
       else
       {
         g.FillEllipse(pririnia.ButtonBackground, Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
         g.FillEllipse(pririnia.ButtonBackground, Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
         gp.AddEllipse(Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
         System.Drawing.Drawing2D.PathGradientBrush gb = new System.Drawing.Drawing2D.PathGradientBrush(gp);
         gb.CenterColor = Color.Transparent;
         gb.CenterPoint = new PointF(Left + r.X + line + (r.Width - 5 * line) / 2, Top + r.Y + line + (r.Width - 5 * line) / 2);
         gb.SurroundColors = new Color[] { ((SolidBrush)pririnia.ButtonSelectedBrush).Color };
         gb.FocusScales = new PointF(0.1f, 0.1f);
         g.FillPath(gb, gp);
       }
       
      }
     
     // Fading 
     if (m_mouseDown)
     {
       // After release the overlay alpha falls linearly from 255 to 0. With a fade of 0.3 and
       // release at Time 10.0, the end time is 10.3, and at Time 10.15 the alpha is 255 * 0.15 /
       // 0.3 = 127. While the button is held, the overlay is opaque and hides the foreground, but
       // the icon is drawn after it and stays visible.
       if (m_mouseUp)
       {
         Brush b2 = new SolidBrush(Color.FromArgb((int)(255 * (m_mouseUpTime - pririnia.Time) / m_mouseUpFadeTime), pririnia.ButtonBackColor));
         g.FillEllipse(b2, Left + r.X, Top + r.Y, r.Width, r.Height);
       }
       else
         g.FillEllipse(new SolidBrush(pririnia.ButtonBackColor), Left + r.X, Top + r.Y, r.Width, r.Height);
     }
    }
    // Disabler Button 
    else if (!Enabled && !m_checked)
    {
      // Disabled look: the same crescent layering with the disabled brushes;
      // DisabledButtonBackground must be a SolidBrush for its colour to be read.
      g.FillEllipse(pririnia.DisabledButtonForeground, Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
      System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
      gp.AddEllipse(Left + r.X + line, Top + r.Y + line, r.Width - 5 * line, r.Height - 5 * line);
      System.Drawing.Drawing2D.PathGradientBrush gb = new System.Drawing.Drawing2D.PathGradientBrush(gp);
      gb.CenterColor = ((SolidBrush)pririnia.DisabledButtonBackground).Color;
      gb.CenterPoint = new PointF(Left + r.X + line + (r.Width - 5 * line) / 2, Top + r.Y + line + (r.Width - 5 * line) / 2);
      gb.SurroundColors = new Color[] { Color.Transparent };
      gb.FocusScales = new PointF(0.7f, 0.7f);
      g.FillPath(gb, gp);
      g.FillEllipse(pririnia.DisabledButtonForeground, Left + r.X + 4 * line, Top + r.Y + 4 * line, r.Width - 5 * line, r.Height - 5 * line);
    }

    // The image or icon is drawn in every state, checked and disabled included.
    if (m_drawImage)
    {
      g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
      // A 30% inset on each side, so the image fills the middle 40% of the disc.
      float p = 0.3f * r.Width;      
      if (m_image != null)
        g.DrawImage(m_image, Left + r.X + p, Top + r.Y + p, r.Width - p * 2, r.Height - p * 2);

      g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      // Returns only after restoring the interpolation mode, and no icon is drawn over the image.
      return;
    }
    else if (m_icon == ICON_TYPE.PLAY)
   {
    // Kleines Dreieck 
    float x = Left + r.X + 3;
    float y = Top + r.Y;
    float p = 0.3f * r.Width; // Padding 
    // Right-pointing triangle from x + p to its tip at x + Width - p, with the whole shape shifted
    // 3 pixels right.
    PointF[] points = new PointF[] { new PointF(x + p, y + p), new PointF(x + p, y + r.Height - p), new PointF(x + r.Width - p, y + r.Height / 2) };
    g.FillPolygon(pririnia.ButtonForeground, points);
   }
   // STOP 
   else if (m_icon == ICON_TYPE.STOP)
   {
    float p = 0.3f * r.Width;
    float x = Left + r.X + p;
    float y = Top + r.Y + p;
    float w = r.Width - 2 * p;
    float h = r.Height - 2 * p;
    g.FillRectangle(pririnia.ButtonForeground, x, y, w, h);
   }
   // NEXT 
   else if (m_icon == ICON_TYPE.NEXT)
   {
    float x = Left + r.X + 3;
    float y = Top + r.Y;
    float p = 0.3f * r.Width; // Padding rechts 
    float lp = 0.1f * r.Width;// Padding links    
    // The + lp - lp cancels, so the base sits at x + p. For Width 40, p = 12 and lp = 4: the
    // triangle runs from x + 12 to its tip at x + 24, and the bar fills x + 26 to x + 28.
    PointF[] points = new PointF[] { new PointF(x + p + lp - lp, y + p), new PointF(x + p + lp - lp, y + r.Height - p), new PointF(x + r.Width - p - lp, y + r.Height / 2) };
    g.FillRectangle(pririnia.ButtonForeground, x + r.Width - p - lp / 2, y + p, lp / 2, r.Height - 2 * p);
    g.FillPolygon(pririnia.ButtonForeground, points);
   }
   else if (m_icon == ICON_TYPE.PREVIOUS)
   {
    float x = Left + r.X - 3;
    float y = Top + r.Y;
    float p = 0.3f * r.Width; // Padding links 
    float lp = 0.1f * r.Width;// Padding rechts 
    // Mirror of NEXT with x shifted 3 pixels left. For Width 40 the base is at x + 28, the tip at
    // x + 16, and the bar fills x + 12 to x + 14.
    PointF[] points = new PointF[] { new PointF(x + r.Width + lp - (p + lp), y + p), new PointF(x + r.Width + lp - (p + lp), y + r.Height - p), new PointF(x + r.Width + lp - (r.Width - p), y + r.Height / 2) };
    g.FillRectangle(pririnia.ButtonForeground, x + p, y + p, lp / 2, r.Height - 2 * p);
    g.FillPolygon(pririnia.ButtonForeground, points);
   }
   else if (m_icon == ICON_TYPE.LAST)
   {
    float x = Left + r.X + 3;
    float y = Top + r.Y;
    float p = 0.35f * r.Width; // Padding rechts 
    float lp = 0.1f * r.Width;// Padding links    
    // Two triangles in a row plus a bar. For Width 40, p = 14 and lp = 4: points2 runs from x + 10
    // to x + 18, points from x + 18 to x + 26, and the bar fills x + 26 to x + 28.
    PointF[] points = new PointF[] { new PointF(x + p + lp, y + p), new PointF(x + p + lp, y + r.Height - p), new PointF(x + r.Width - p, y + r.Height / 2) };
    PointF[] points2 = new PointF[] { new PointF(x + p - lp, y + p), new PointF(x + p - lp, y + r.Height - p), new PointF(x + r.Width - p - lp * 2, y + r.Height / 2) };

    g.FillRectangle(pririnia.ButtonForeground, x + r.Width - p, y + p, lp / 2, r.Height - 2 * p);
    g.FillPolygon(pririnia.ButtonForeground, points);
    g.FillPolygon(pririnia.ButtonForeground, points2);
   }
   else if (m_icon == ICON_TYPE.FIRST)
   {
    float x = Left + r.X - 3;
    float y = Top + r.Y;
    float p = 0.35f * r.Width; // Padding links 
    float lp = 0.1f * r.Width;// Padding rechts 
    // Mirror of LAST. For Width 40, points runs from its base at x + 22 to its tip at x + 14,
    // points2 from x + 30 to x + 22, and the bar starts at x + 14.
    PointF[] points = new PointF[] { new PointF(x + r.Width - (p + lp), y + p), new PointF(x + r.Width - (p + lp), y + r.Height - p), new PointF(x + r.Width - (r.Width - p), y + r.Height / 2) };
    PointF[] points2 = new PointF[] { new PointF(x + r.Width - (p - lp), y + p), new PointF(x + r.Width - (p - lp), y + r.Height - p), new PointF(x + r.Width + lp * 2 - (r.Width - p), y + r.Height / 2) };

    g.FillRectangle(pririnia.ButtonForeground, x + p, y + p, lp / 2, r.Height - 2 * p);
    g.FillPolygon(pririnia.ButtonForeground, points);
    g.FillPolygon(pririnia.ButtonForeground, points2);
   }
   // Record 
   else if (m_icon == ICON_TYPE.RECORD)
   {
    float x = Left + r.X;
    float y = Top + r.Y;
    float p = 0.2f * r.Width;
    float p2 = 0.3f * r.Width;
    // A filled disc inset 30%, inside a white ring inset 20%.
    g.FillEllipse(pririnia.ButtonForeground, x + p2, y + p2, r.Width - 2 * p2, r.Height - 2 * p2);
    g.DrawEllipse(Pens.White, x + p, y + p, r.Width - 2 * p, r.Height - 2 * p);
   }
   // Delete
   else if (m_icon == ICON_TYPE.DELETE)
   {
    // Rotated icons clone the current transform and assign it back at the end, so their
    // translation and rotation do not carry into later drawing.
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    // Drawing is centred on the disc. Rotating 45 and then -90 gives two bars at +45 and -45
    // degrees, an X.
    g.TranslateTransform(x, y);
    g.RotateTransform(45);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    g.RotateTransform(-90);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    g.Transform = m;
   }
   // Cursor
   else if (m_icon == ICON_TYPE.CURSOR)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    g.RotateTransform(45);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    // An arrowhead at the bar's negative-x end, which after the clockwise 45 degree rotation
    // points up-left.
    PointF[] points = new PointF[] { 
     new PointF(-r.Width/2 + 0.5f * pl, 0),
     new PointF(0, -pl),
        new PointF(-pl*0.5f, 0),
        new PointF(0, pl)};
    g.FillPolygon(pririnia.ButtonForeground, points);
    g.Transform = m;
   }
   else if (m_icon == ICON_TYPE.NEW)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    // Eight dashes, one every 45 degrees. Each lies between 0.5W - 1.3pl and 0.5W - pl from the
    // centre: for W = 40, from 4.4 to 8.
    for (int i = 0; i < 8; ++i)
    {
     g.RotateTransform(45);
     g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.025f * r.Width, pl * 0.3f, 0.05f * r.Width);
    }
    g.Transform = m;
   }
   else if (m_icon == ICON_TYPE.MOVE)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    // A horizontal and a vertical bar form a cross; r is square, so mixing r.Height and r.Width
    // gives the same sizes.
    g.FillRectangle(pririnia.ButtonForeground, -0.05f * r.Height, -r.Height / 2 + pl, 0.1f * r.Width, r.Height - 2 * pl);

    PointF[] points = new PointF[] { 
     new PointF(-r.Width/2 + 0.5f * pl, 0),
        new PointF(-pl*0.5f, -pl*0.5f),
        new PointF(-pl*0.5f, 0),
        new PointF(-pl*0.5f, pl*0.5f)};
    // The same arrowhead is drawn at the end of each arm, rotating 90 degrees between draws.
    for (int i = 0; i < 4; ++i)
    {
     g.FillPolygon(pririnia.ButtonForeground, points);

     g.RotateTransform(90);
    }

    g.Transform = m;
   }
   else if (m_icon == ICON_TYPE.ZOOM_IN)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2 + 3;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    // Before the rotation, these two bars form a plus centred near (-W/5, W/4), in the lower-left
    // quarter. After rotating 45, the handle and the white ring, centred at -W/2 + pl on the
    // rotated x axis, form a magnifier with its lens up-left.
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 0.5f, r.Width / 4 - 0.05f * r.Width, pl, 0.1f * r.Width);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 4, 0.3f * pl, 0.1f * r.Width, pl);
    g.RotateTransform(45);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 1.5f, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    Pen p = new Pen(Color.White, 3);
    g.DrawEllipse(p, -r.Width / 2 + pl - pl * 0.5f, -pl * 0.5f, pl, pl);
    g.Transform = m;
   }
   else if (m_icon == ICON_TYPE.ZOOM_OUT)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2 + 3;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    // As ZOOM_IN but without the vertical bar, so the sign is a minus.
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 0.5f, r.Width / 4 - 0.05f * r.Width, pl, 0.1f * r.Width);
    g.RotateTransform(45);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 1.5f, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    Pen p = new Pen(Color.White, 3);
    g.DrawEllipse(p, -r.Width / 2 + pl - pl * 0.5f, -pl * 0.5f, pl, pl);
    g.Transform = m;
   }
   // Pause 
   else if (m_icon == ICON_TYPE.PAUSE)
   {
    float x = Left + r.X;
    float y = Top + r.Y;
    float p = 0.3f * r.Width;
    float fw = p/2;
    g.FillRectangle(pririnia.ButtonForeground, x + p, y + p, fw, r.Height - p * 2);
    g.FillRectangle(pririnia.ButtonForeground, x + r.Width - p - fw, y + p, fw, r.Height - p * 2);
   }
   else if (m_icon == ICON_TYPE.PREVIEW)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2 + 3;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    g.RotateTransform(45);
    // Only the magnifier: the handle and ring from ZOOM_IN, with no sign.
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 1.5f, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    Pen p = new Pen(Color.White, 3);
    g.DrawEllipse(p, -r.Width / 2 + pl - pl * 0.5f, -pl * 0.5f, pl, pl);
    g.Transform = m;
   }
   // Add Key
   else if (m_icon == ICON_TYPE.ADD_KEY)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    g.TranslateTransform(x, y);
    // After a 90 degree rotation the rotated x axis points down. The ring sits above the centre,
    // the shaft runs down from it, and the small square from pl/2 along the shaft forms the bit
    // beside it.
    g.RotateTransform(90);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 1.5f, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);    
    g.FillRectangle(pririnia.ButtonForeground, pl * 0.5f, 0, pl * 0.5f, pl * 0.5f);    
    Pen p = new Pen(Color.White, 3);
    g.DrawEllipse(p, -r.Width / 2 + pl - pl * 0.5f, -pl * 0.5f, pl, pl);
    g.Transform = m;
   }
   // Delete Key
   else if (m_icon == ICON_TYPE.DELETE_KEY)
   {
    Matrix m = g.Transform.Clone();
    float x = Left + r.X + r.Width / 2;
    float y = Top + r.Y + r.Height / 2;
    float pl = 0.3f * r.Width;
    // An X shifted 3 * line right and a key shifted 3 * line left. The transform is restored after
    // the X so the key's translation starts from the original transform.
    g.TranslateTransform(x+3*line, y);
    g.RotateTransform(45);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);
    g.RotateTransform(-90);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);    
    g.Transform = m;

    m = g.Transform.Clone();
    g.TranslateTransform(x-3*line, y);
    g.RotateTransform(90);
    g.FillRectangle(pririnia.ButtonForeground, -r.Width / 2 + pl * 1.5f, -0.05f * r.Width, r.Width - 2 * pl, 0.1f * r.Width);    
    g.FillRectangle(pririnia.ButtonForeground, pl * 0.5f, 0, pl * 0.5f, pl * 0.5f);
    Pen p = new Pen(Color.White, 3);
    g.DrawEllipse(p, -r.Width / 2 + pl - pl * 0.5f, -pl * 0.5f, pl, pl);
    g.Transform = m;
   }
  }

  public override void MouseDown(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
  {
   base.MouseDown(pririnia, e);
   // A new press clears m_mouseUp, which cancels any fade still running so the overlay turns
   // opaque again.
   m_mouseDown = true;
   m_mouseUp = false;
  }

  public override void MouseUp(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e)
  {
   base.MouseUp(pririnia, e);
   // Stores when the fade will end; Draw compares this with Time both to scale the overlay alpha
   // and to end the fade.
   m_mouseUpTime = pririnia.Time + m_mouseUpFadeTime;
   m_mouseUp = true;
  }

  public override void MouseLeave(Pririnia pririnia)
  {
   base.MouseLeave(pririnia);
   // Leaving clears the press at once without a fade. Releasing InputControl also drops the
   // pressed foreground, which Draw chooses by testing InputControl == this.
   m_mouseUp = false;
   m_mouseDown = false;
   pririnia.InputControl = null;
  }
 }
}
