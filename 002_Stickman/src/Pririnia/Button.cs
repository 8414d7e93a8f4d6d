/*
 * Paints a round button onto a Graphics supplied by the Pririnia host, and keeps its press,
 * release and fade state from the host's mouse callbacks. Draw runs each frame: it first ends a
 * release fade that has run out, then DrawIcon paints the outer disc, an inner face chosen by the
 * enabled, checked, input-holder and colour-override state, a press overlay, and finally either a
 * bitmap or one of sixteen vector glyphs. MouseDown, MouseUp and MouseLeave only set flags and a
 * fade deadline measured against pririnia.Time, so the visual change appears on the following
 * Draw.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pririnia
{
    /// <summary>
    /// Every shape is placed by adding Left and Top, so it lands on the control only when the
    /// Graphics origin is the parent's origin rather than the control's own.
    /// </summary>
    public class Button : Control
    {
        /// <summary>
        /// Each of the sixteen values has its own branch in DrawIcon. A new value also needs a new
        /// branch there, or the button shows only its disc.
        /// </summary>
        public enum ICON_TYPE
        {
            PLAY,
            NEXT,
            PREVIOUS,
            LAST,
            FIRST,
            RECORD,
            DELETE,
            CURSOR,
            NEW,
            MOVE,
            ZOOM_IN,
            ZOOM_OUT,
            PAUSE,
            PREVIEW,
            ADD_KEY,
            DELETE_KEY,
        }

        /// <summary>
        /// Painting is layered, and each later fill covers the earlier ones: the outer disc, then
        /// the state-dependent inner face, then the press overlay, then the image or glyph. The
        /// worked numbers below assume a renderRect 100 wide, so borderPadding is 5.
        /// </summary>
        private void DrawIcon(Pririnia pririnia, Graphics g)
        {
            // All later geometry is a fraction of renderRect.Width or Height, not of the control
            // size, so glyphs scale with the result of this call.
            RectangleF renderRect = IxlaNex.Utils.ComputeRenderRect(100, 100, (int)Width, (int)Height);
            // The inner discs use this unit. Each one is Width - 5*borderPadding across (75) and
            // sits at an offset of either one or four units (5 or 20).
            float borderPadding = renderRect.Width / 20.0f;

            // This disc is drawn in every state. For a checked button neither face branch below
            // runs, so this flat disc is the whole face behind the icon.
            g.FillEllipse(new System.Drawing.SolidBrush(pririnia.ButtonBackColor), Left + renderRect.X, Top + renderRect.Y, renderRect.Width, renderRect.Height);

            if (Enabled && !m_checked)
            {
                // A button that is not the host's current InputControl gets a lit highlight. The
                // input holder instead gets the rim-glow face in the else branch.
                if (pririnia.InputControl != this)
                {
                    if (m_overrideBackColor)
                    {
                        System.Drawing.Brush brush = new System.Drawing.SolidBrush(m_backColor);
                        Color backcolor = IxlaNex.Utils.GetLighterColor(m_backColor);

                        // The first inner disc spans 5..80. The second disc further down spans
                        // 20..95, so the two overlap with a shift of 3*borderPadding down and to
                        // the right.
                        g.FillEllipse(brush, Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);

                        GraphicsPath path = new GraphicsPath();
                        path.AddEllipse(Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5 * borderPadding, renderRect.Height - 5 * borderPadding);

                        // The gradient runs from the lighter colour at the centre to transparent
                        // at the rim. FocusScales 0.7 keeps the centre colour across the inner 70%
                        // before it blends out.
                        PathGradientBrush brush2 = new PathGradientBrush(path);
                        brush2.CenterColor = backcolor;
                        brush2.CenterPoint = new PointF(Left + renderRect.X + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f, Top + renderRect.Y + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f);
                        brush2.SurroundColors = new Color[] { System.Drawing.Color.Transparent };
                        brush2.FocusScales = new PointF(0.7f, 0.7f);
                        g.FillPath(brush2, path);

						// This disc covers the lower-right part of the lit disc, so the highlight
						// shows only as a crescent on the upper left.
						g.FillEllipse(brush, Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);
					}
                    else
                    {
                        g.FillEllipse(pririnia.ButtonBackground, Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);

                        GraphicsPath path = new GraphicsPath();
                        path.AddEllipse(Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5 * borderPadding, renderRect.Height - 5 * borderPadding);

                        PathGradientBrush brush = new PathGradientBrush(path);
                        // The cast requires ButtonSelectedBrush to be a SolidBrush. Any other
                        // brush type throws InvalidCastException here.
                        brush.CenterColor = ((System.Drawing.SolidBrush)pririnia.ButtonSelectedBrush).Color;
                        brush.CenterPoint = new PointF(Left + renderRect.X + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f, Top + renderRect.Y + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f);
                        brush.SurroundColors = new Color[] { System.Drawing.Color.Transparent };
                        brush.FocusScales = new PointF(0.7f, 0.7f);
                        g.FillPath(brush, path);

						g.FillEllipse(pririnia.ButtonBackground, Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);
					}
				}
                else
                {
					// For the input holder, both discs are drawn flat first. The gradient then
					// goes over the lower-right disc with a transparent centre and a coloured rim,
					// and FocusScales 0.1 makes it a glow near the edge.
					if (m_overrideBackColor)
					{
						System.Drawing.Brush brush = new System.Drawing.SolidBrush(m_backColor);
						Color backcolor = IxlaNex.Utils.GetLighterColor(m_backColor);

						g.FillEllipse(brush, Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);
						g.FillEllipse(brush, Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);

						GraphicsPath path = new GraphicsPath();
						path.AddEllipse(Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5 * borderPadding, renderRect.Height - 5 * borderPadding);

						PathGradientBrush brush2 = new PathGradientBrush(path);
						brush2.CenterColor = System.Drawing.Color.Transparent;
						brush2.CenterPoint = new PointF(Left + renderRect.X + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f, Top + renderRect.Y + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f);
						brush2.SurroundColors = new Color[] { backcolor };
						brush2.FocusScales = new PointF(0.1f, 0.1f);
						g.FillPath(brush2, path);
					}
					else
					{
						g.FillEllipse(pririnia.ButtonBackground, Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);
						g.FillEllipse(pririnia.ButtonBackground, Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);

						GraphicsPath path = new GraphicsPath();
						path.AddEllipse(Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5 * borderPadding, renderRect.Height - 5 * borderPadding);

						PathGradientBrush brush2 = new PathGradientBrush(path);
						brush2.CenterColor = System.Drawing.Color.Transparent;
						brush2.CenterPoint = new PointF(Left + renderRect.X + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f, Top + renderRect.Y + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f);
						brush2.SurroundColors = new Color[] { ((System.Drawing.SolidBrush)pririnia.ButtonSelectedBrush).Color };
						brush2.FocusScales = new PointF(0.1f, 0.1f);
						g.FillPath(brush2, path);
					}
				}

                // m_mouseDown stays true through the release fade, and Draw clears it once the
                // fade deadline has passed.
                if (m_mouseDown)
                {
                    if (m_mouseUp)
                    {
                        // Alpha falls from 255 to 0 over the fade. With a 0.3 fade and a release
                        // at Time 1.0, m_mouseUpTime is 1.3, so at Time 1.15 alpha is 255*0.15/0.3
                        // = 127. Color.FromArgb throws outside 0..255, and Draw's reset before
                        // this call keeps Time from running past the deadline here.
                        System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((int)(255.0f * (m_mouseUpTime - pririnia.Time) / m_mouseUpFadeTime), pririnia.ButtonBackColor));
                        g.FillEllipse(brush, Left + renderRect.X, Top + renderRect.Y, renderRect.Width, renderRect.Height);
                    }
                    else
                    {
                        // While the button is held, an opaque disc covers the whole inner face, so
                        // a pressed button shows only this flat colour under its icon.
                        g.FillEllipse(new System.Drawing.SolidBrush(pririnia.ButtonBackColor), Left + renderRect.X, Top + renderRect.Y, renderRect.Width, renderRect.Height);
                    }
                }
            }
            else if (!Enabled && !m_checked)
            {
                // The disabled face repeats the idle layering with the disabled brushes. A checked
                // button, enabled or not, skips both branches.
                g.FillEllipse(pririnia.DisabledButtonForeground, Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);

                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(Left + renderRect.X + borderPadding, Top + renderRect.Y + borderPadding, renderRect.Width - 5*borderPadding, renderRect.Height - 5*borderPadding);

                PathGradientBrush brush = new PathGradientBrush(path);
                // The cast requires DisabledButtonBackground to be a SolidBrush.
                brush.CenterColor = ((System.Drawing.SolidBrush)pririnia.DisabledButtonBackground).Color;
                brush.CenterPoint = new PointF(Left + renderRect.X + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f, Top + renderRect.Y + borderPadding + (renderRect.Width - 5.0f * borderPadding) / 2.0f);
                brush.SurroundColors = new Color[] { System.Drawing.Color.Transparent };
                brush.FocusScales = new PointF(0.7f, 0.7f);
                g.FillPath(brush, path);

                g.FillEllipse(pririnia.DisabledButtonForeground, Left + renderRect.X + 4.0f * borderPadding, Top + renderRect.Y + 4.0f * borderPadding, renderRect.Width - 5.0f * borderPadding, renderRect.Height - 5.0f * borderPadding);
            }

            // With DrawImage set, the glyph is skipped even when m_image is null, which leaves the
            // centre of the disc empty.
            if (m_drawImage)
            {
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;

                // The image is inset by 30% on each side. With a width of 100 it is 40 square, at
                // 30..70.
                float imageOff = 0.3f * renderRect.Width;
                if (m_image != null)
                    g.DrawImage(m_image, Left + renderRect.X + imageOff, Top + renderRect.Y + imageOff, renderRect.Width - imageOff * 2.0f, renderRect.Height - imageOff * 2.0f);

                // Interpolation is reset because the same Graphics goes on to draw other content.
                g.InterpolationMode = InterpolationMode.Default;
            }
            else
            {
                if (m_icon == ICON_TYPE.PLAY)
                {
                    // The triangle is shifted 3 pixels right. With a width of 100 its points are
                    // (30,30), (30,70) and (70,50) from the rect corner, before that shift.
                    float offX = Left + renderRect.X + 3.0f;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.3f * renderRect.Width;
                    PointF[] arrowPoints = { new PointF(offX + y1, offY + y1), new PointF(offX + y1, offY + renderRect.Height - y1), new PointF(offX + renderRect.Width - y1, offY + renderRect.Height / 2.0f) };
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints);
                }
                else if (m_icon == ICON_TYPE.NEXT)
                {
                    float offX = Left + renderRect.X + 3.0f;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.3f * renderRect.Width;
                    float y2 = 0.1f * renderRect.Width;
                    // With a width of 100, y1 is 30 and y2 is 10, so the triangle has its base at
                    // x 30 and its tip at 60. The bar below spans x 65..70 and y 30..70.
                    PointF[] arrowPoints = { new PointF(offX + y1 + y2 - y2, offY + y1), new PointF(offX + y1 + y2 - y2, offY + renderRect.Height - y1), new PointF(offX + renderRect.Width - y1 - y2, offY + renderRect.Height / 2.0f) };

                    g.FillRectangle(pririnia.ButtonForeground, offX + renderRect.Width - y1 - y2 / 2.0f, offY + y1, y2 / 2.0f, renderRect.Height - 2.0f * y1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints);
                }
                else if (m_icon == ICON_TYPE.PREVIOUS)
                {
                    float offX = Left + renderRect.X - 3.0f;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.3f * renderRect.Width;
                    float y2 = 0.1f * renderRect.Width;
                    // This mirrors NEXT and is shifted 3 pixels left. The base is at x 70 (W - y1)
                    // and the tip at 40 (y1 + y2), and the bar spans 30..35.
                    PointF[] arrowPoints = { new PointF(offX + renderRect.Width + y2 - (y1 + y2), offY + y1), new PointF(offX + renderRect.Width + y2 - (y1 + y2), offY + renderRect.Height - y1), new PointF(offX + renderRect.Width + y2 - (renderRect.Width - y1), offY + renderRect.Height / 2.0f) };

                    g.FillRectangle(pririnia.ButtonForeground, offX + y1, offY + y1, y2 / 2.0f, renderRect.Height - 2.0f * y1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints);
                }
                else if (m_icon == ICON_TYPE.LAST)
                {
                    float offX = Left + renderRect.X + 3.0f;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.35f * renderRect.Width;
                    float y2 = 0.1f * renderRect.Width;
                    // With y1 at 35, the first triangle runs from x 45 to a tip at 65, and the
                    // second from x 25 to a tip at 45. The two chain tip to base, and the bar
                    // starts at 65.
                    PointF[] arrowPoints1 = { new PointF(offX + y1 + y2, offY + y1), new PointF(offX + y1 + y2, offY + renderRect.Height - y1), new PointF(offX + renderRect.Width - y1, offY + renderRect.Height / 2.0f) };
                    PointF[] arrowPoints2 = { new PointF(offX + y1 - y2, offY + y1), new PointF(offX + y1 - y2, offY + renderRect.Height - y1), new PointF(offX + renderRect.Width - y1 - y2 * 2.0f, offY + renderRect.Height / 2.0f) };

                    g.FillRectangle(pririnia.ButtonForeground, offX + renderRect.Width - y1, offY + y1, y2 / 2.0f, renderRect.Height - 2.0f * y1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints2);
                }
                else if (m_icon == ICON_TYPE.FIRST)
                {
                    float offX = Left + renderRect.X - 3.0f;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.35f * renderRect.Width;
                    float y2 = 0.1f * renderRect.Width;
                    // This mirrors LAST and is shifted 3 pixels left. One triangle has its base at
                    // 55 and its tip at 35, the other its base at 75 and its tip at 55, and the
                    // bar spans 35..40.
                    PointF[] arrowPoints1 = { new PointF(offX + renderRect.Width - (y1 + y2), offY + y1), new PointF(offX + renderRect.Width - (y1 + y2), offY + renderRect.Height - y1), new PointF(offX + renderRect.Width - (renderRect.Width - y1), offY + renderRect.Height / 2.0f) };
                    PointF[] arrowPoints2 = { new PointF(offX + renderRect.Width - (y1 - y2), offY + y1), new PointF(offX + renderRect.Width - (y1 - y2), offY + renderRect.Height - y1), new PointF(offX + renderRect.Width + y2 * 2.0f - (renderRect.Width - y1), offY + renderRect.Height / 2.0f) };

                    g.FillRectangle(pririnia.ButtonForeground, offX + y1, offY + y1, y2 / 2.0f, renderRect.Height - 2.0f * y1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints1);
                    g.FillPolygon(pririnia.ButtonForeground, arrowPoints2);
                }
                else if (m_icon == ICON_TYPE.RECORD)
                {
                    float offX = Left + renderRect.X;
                    float offY = Top + renderRect.Y;

                    float y1 = 0.2f * renderRect.Width;
                    float y2 = 0.3f * renderRect.Width;

                    // The filled dot is 40 across (inset 30). A fixed white ring 60 across (inset
                    // 20) surrounds it.
                    g.FillEllipse(pririnia.ButtonForeground, offX + y2, offY + y2, renderRect.Width - 2.0f * y2, renderRect.Height - 2.0f * y2);
                    g.DrawEllipse(System.Drawing.Pens.White, offX + y1, offY + y1, renderRect.Width - 2.0f * y1, renderRect.Height - 2.0f * y1);
                }
                else if (m_icon == ICON_TYPE.DELETE)
                {
                    // The transform is cloned so it can be restored at the end. Translate and
                    // rotate change the shared Graphics, and leaving them in place would offset
                    // all later drawing.
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    g.RotateTransform(45);
                    // Each bar is centred on the origin, 40 long (-20..20) and 10 thick. After the
                    // 45 degree turn it is a diagonal stroke.
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    // Rotations add to the current transform, so -90 after +45 leaves the second
                    // bar at -45. The two bars form an X.
                    g.RotateTransform(-90);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);

                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.CURSOR)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    g.RotateTransform(45);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);

                    // The quad has its tip at (-35,0), its wings at (0,±30) and a notch at
                    // (-15,0). In the frame turned 45 degrees, it caps the far end of the diagonal
                    // bar as an arrowhead.
                    PointF[] points = { new PointF(-renderRect.Width / 2 + 0.5f * leftOff, 0), new PointF(0, -leftOff), new PointF(-leftOff * 0.5f, 0), new PointF(0, leftOff) };
                    g.FillPolygon(pririnia.ButtonForeground, points);

                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.NEW)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);

                    // Each pass turns 45 degrees before drawing, giving eight evenly spaced short
                    // rays. Each ray is 9 long and 5 thick and starts 20 from the centre.
                    for (int i = 0; i < 8; i++)
                    {
                        g.RotateTransform(45);
                        g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.025f * renderRect.Width, leftOff*0.3f, 0.05f * renderRect.Width);
                                                
                    }

                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.MOVE)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    // Horizontal and vertical bars, each 40 long and 10 thick, cross at the
                    // centre.
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    g.FillRectangle(pririnia.ButtonForeground, -0.05f * renderRect.Height, -renderRect.Height / 2 + leftOff, 0.1f * renderRect.Width, renderRect.Height - 2 * leftOff);

                    // The arrowhead has its tip at (-35,0) and its back edge at x -15, spanning y
                    // ±15. Drawing it, then turning 90 degrees four times, puts one head at each
                    // end of the cross.
                    PointF[] points = { new PointF(-renderRect.Width / 2 + 0.5f * leftOff, 0), new PointF(-leftOff * 0.5f, -leftOff * 0.5f), new PointF(-leftOff * 0.5f, 0), new PointF(-leftOff * 0.5f, leftOff * 0.5f) };

                    for (int i = 0; i < 4; i++)
                    {
                        g.FillPolygon(pririnia.ButtonForeground, points);

                        g.RotateTransform(90);
                    }

                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.ZOOM_IN)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    // The glyph centre is moved 3 pixels right, as for the PLAY-family glyphs.
                    float centerX = Left + renderRect.X + renderRect.Width / 2 + 3;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    // The horizontal bar spans x -35..-5 and y 20..30. The vertical bar spans x
                    // -25..-15 and y 9..39. Together they make a plus sign in the lower left,
                    // which ZOOM_OUT reduces to a minus.
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 0.5f, renderRect.Width / 4 - 0.05f * renderRect.Width, leftOff, 0.1f * renderRect.Width);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 4, 0.3f*leftOff, 0.1f * renderRect.Width, leftOff);

                    g.RotateTransform(45);
                    // Along the axis turned 45 degrees, the handle runs from -5 to 35. The ring
                    // drawn next is 30 across and centred at -20, so it spans -35..-5 and meets
                    // the handle.
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 1.5f, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);

                    // The ring stroke is a fixed 3 pixels and does not scale with renderRect.
                    Pen whitePen = new Pen(Color.White, 3); 
                    g.DrawEllipse(whitePen, -renderRect.Width / 2 + leftOff - leftOff * 0.5f, -leftOff * 0.5f, leftOff, leftOff);
                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.ZOOM_OUT)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2 + 3;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    // This is the same layout as ZOOM_IN without the vertical bar.
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 0.5f, renderRect.Width / 4 - 0.05f * renderRect.Width, leftOff, 0.1f * renderRect.Width);

                    g.RotateTransform(45);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 1.5f, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);

                    Pen whitePen = new Pen(Color.White, 3);
                    g.DrawEllipse(whitePen, -renderRect.Width / 2 + leftOff - leftOff * 0.5f, -leftOff * 0.5f, leftOff, leftOff);
                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.PAUSE)
                {
                    float offX = Left + renderRect.X;
                    float offY = Top + renderRect.Y;

                    // The bars are 15 wide and 40 tall. With a width of 100 they sit at x 30..45
                    // and 55..70.
                    float y1 = 0.3f * renderRect.Width;
                    float y2 = y1 / 2.0f;

                    g.FillRectangle(pririnia.ButtonForeground, offX + y1, offY + y1, y2, renderRect.Height - y1 * 2.0f);
                    g.FillRectangle(pririnia.ButtonForeground, offX + renderRect.Width - y1 - y2, offY + y1, y2, renderRect.Height - y1 * 2.0f);
              }
                else if (m_icon == ICON_TYPE.PREVIEW)
                {
                    // This is the magnifier of the zoom glyphs alone, with no plus or minus.
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2 + 3;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);

                    g.RotateTransform(45);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 1.5f, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);

                    Pen whitePen = new Pen(Color.White, 3);
                    g.DrawEllipse(whitePen, -renderRect.Width / 2 + leftOff - leftOff * 0.5f, -leftOff * 0.5f, leftOff, leftOff);
                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.ADD_KEY)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    g.TranslateTransform(centerX, centerY);
                    // After a 90 degree turn, the local x axis points down the screen. The ring at
                    // negative x sits above the centre, and the shaft runs below it.
                    g.RotateTransform(90);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 1.5f, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    // This square, 15 on a side at local x 15..30, forms a tooth beside the shaft.
                    g.FillRectangle(pririnia.ButtonForeground, leftOff * 0.5f, 0, leftOff * 0.5f, leftOff * 0.5f);
                                     
                    Pen whitePen = new Pen(Color.White, 3);
                    g.DrawEllipse(whitePen, -renderRect.Width / 2 + leftOff - leftOff * 0.5f, -leftOff * 0.5f, leftOff, leftOff);
                    g.Transform = existingMatrix;
                }
                else if (m_icon == ICON_TYPE.DELETE_KEY)
                {
                    Matrix existingMatrix = g.Transform.Clone();

                    float centerX = Left + renderRect.X + renderRect.Width / 2;
                    float centerY = Top + renderRect.Y + renderRect.Height / 2;

                    float leftOff = 0.3f * renderRect.Width;

                    // The X is moved 3*borderPadding right (15 at width 100), and the key drawn
                    // afterwards is moved the same distance left.
                    g.TranslateTransform(centerX + 3 * borderPadding, centerY);
                    g.RotateTransform(45);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    g.RotateTransform(-90);
                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    // The transform is restored before the second translate, because otherwise the
                    // key's offset would be measured in the X's rotated frame.
                    g.Transform = existingMatrix;

                    existingMatrix = g.Transform.Clone();
                    g.TranslateTransform(centerX - 3 * borderPadding, centerY);
                    g.RotateTransform(90);

                    g.FillRectangle(pririnia.ButtonForeground, -renderRect.Width / 2 + leftOff * 1.5f, -0.05f * renderRect.Width, renderRect.Width - 2 * leftOff, 0.1f * renderRect.Width);
                    g.FillRectangle(pririnia.ButtonForeground, leftOff * 0.5f, 0, leftOff * 0.5f, leftOff * 0.5f);

                    Pen whitePen = new Pen(Color.White, 3);
                    g.DrawEllipse(whitePen, -renderRect.Width / 2 + leftOff - leftOff * 0.5f, -leftOff * 0.5f, leftOff, leftOff);
                    g.Transform = existingMatrix;
                }
            }
        }

        /// <summary>
        /// The fade is ended before DrawIcon, so the alpha computation never sees Time past
        /// m_mouseUpTime.
        /// </summary>
        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);

            // The test is strict, so at Time equal to the deadline the overlay is still drawn once
            // with alpha 0.
            if (m_mouseUp && pririnia.Time - m_mouseUpTime > 0.0f)
            {
                m_mouseDown = false;
                m_mouseUp = false;
            }

             DrawIcon(pririnia, g);
        }

        /// <summary>
        /// Setting m_mouseUp to false cancels a fade still running, so a new press at once shows
        /// the opaque pressed disc again.
        /// </summary>
        public override void MouseDown(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseDown(pririnia, e);

            m_mouseDown = true;
            m_mouseUp = false;
        }

        /// <summary>
        /// m_mouseDown is left true, so DrawIcon takes its fading branch. A release with no earlier
        /// press sets only m_mouseUp, draws no overlay, and is cleared by Draw after the deadline.
        /// </summary>
        public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseUp(pririnia, e);

            // This stores the absolute time at which the fade ends, not the time of release.
            m_mouseUpTime = pririnia.Time + m_mouseUpFadeTime;
            m_mouseUp = true;
        }

        /// <summary>
        /// Leaving drops any press or fade at once, with no fade-out.
        /// </summary>
        public override void MouseLeave(Pririnia pririnia)
        {
            base.MouseLeave(pririnia);

            m_mouseUp = false;
            m_mouseDown = false;

            // This clears the host's input holder whichever control it was, which returns this
            // button to its idle face on the next paint.
            pririnia.InputControl = null;
        }

        public ICON_TYPE Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }

        /// <summary>
        /// A checked button shows only the flat outer disc and its icon. No inner face or press
        /// overlay is drawn for it.
        /// </summary>
        public bool Checked
        {
            get { return m_checked; }
            set { m_checked = value; }
        }

		/// <summary>
		/// When this is set, the inner face uses BackColor and a lighter variant from
		/// GetLighterColor instead of the host's button brushes.
		/// </summary>
		public bool OverrideBackColor
		{
			get { return m_overrideBackColor; }
			set { m_overrideBackColor = value; }
		}


		/// <summary>
		/// This colour is read only while OverrideBackColor is true.
		/// </summary>
		public System.Drawing.Color BackColor
		{
			get { return m_backColor; }
			set { m_backColor = value; }
		}

		/// <summary>
		/// When this is true, Image replaces the vector glyph chosen by Icon.
		/// </summary>
		public bool DrawImage
        {
            get { return m_drawImage; }
            set { m_drawImage = value; }
        }

        public Image Image
        {
            get { return m_image; }
            set { m_image = value; }
        }

        /// <summary>
        /// This stays at the default Color value until BackColor is assigned.
        /// </summary>
        private System.Drawing.Color m_backColor;
        private bool m_drawImage = false;
        private Image m_image = null;
        private bool m_overrideBackColor = false;

		private bool m_checked = false;

        /// <summary>
        /// Fade length, in the same time units as pririnia.Time.
        /// </summary>
        private float m_mouseUpFadeTime = 0.3f;
        /// <summary>
        /// m_mouseUp marks that a release fade is running, and it is meaningful only together with
        /// m_mouseDown.
        /// </summary>
        private bool m_mouseUp = false;
        private bool m_mouseDown = false;
        /// <summary>
        /// m_mouseUpTime holds the absolute pririnia.Time at which the current fade ends. MouseUp
        /// sets it, and Draw compares against it.
        /// </summary>
        private float m_mouseUpTime = 0;

        /// <summary>
        /// A new button shows the PLAY glyph until Icon is set.
        /// </summary>
        private ICON_TYPE m_icon = ICON_TYPE.PLAY;
    };
}
