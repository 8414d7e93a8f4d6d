/*
 * Static helpers that paint borders and small vector icons with GDI+. The move and zoom icon
 * helpers save the Graphics transform and move the origin to the centre of buttonRect shifted by
 * offsetPosition. They then draw in that local frame, rotating it where needed, and restore the
 * saved transform before returning. Icon sizes scale with buttonRect.Width through aspect, which
 * is 0.3 of the width.
 */
namespace Pririnia {
	public class PririniaDrawing {
		public static void DrawAbsoluteBorder(Pririnia pririnia, System.Drawing.Graphics g, System.Drawing.Pen pen, float x, float y, float width, float height) {
			float zoom = pririnia.Zoom;
			g.DrawRectangle(pen, x, y, width, height);
		}

    public static void DrawMoveIcon(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF buttonRect, System.Drawing.PointF offsetPosition) {
      System.Drawing.Drawing2D.Matrix oldTransform = g.Transform.Clone();

      float x      = offsetPosition.X + buttonRect.X + buttonRect.Width/2f;
      float y      = offsetPosition.Y + buttonRect.Y + buttonRect.Height/2f;
      float aspect = 0.3f*buttonRect.Width;

      g.TranslateTransform(x, y);
      // For a 40-wide rect, aspect is 12, so each bar runs from -8 to 8 and is 4 thick, crossing
      // at the centre.
      g.FillRectangle(brush, -buttonRect.Width/2f+aspect, -0.05f*buttonRect.Width, buttonRect.Width-2*aspect, 0.1f*buttonRect.Width);
      g.FillRectangle(brush, -0.05f*buttonRect.Height, -buttonRect.Height/2f+aspect, 0.1f*buttonRect.Width, buttonRect.Height-2*aspect);

      // This is the arrowhead for the left arm. For width 40 its tip sits at (-14,0) and its back
      // edge at x -6, from y -6 to 6.
      System.Drawing.PointF[] triangle = {
        new System.Drawing.PointF(-buttonRect.Width/2f+0.5f*aspect, 0.0f),
        new System.Drawing.PointF(-aspect*0.5f, -aspect*0.5f),
        new System.Drawing.PointF(-aspect*0.5f, 0),
        new System.Drawing.PointF(-aspect*0.5f, aspect*0.5f)
      };

      // Filling and then rotating 90 degrees four times puts one arrowhead on each arm; the
      // restore below discards the accumulated rotation.
      for(int i=0; i<4; i++) {
        g.FillPolygon(brush, triangle);
        g.RotateTransform(90);
      }

      g.Transform = oldTransform;
    }

    public static void DrawZoomInIcon(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF buttonRect, System.Drawing.PointF offsetPosition) {
      System.Drawing.Drawing2D.Matrix oldTransform = g.Transform.Clone();

      float x      = offsetPosition.X + buttonRect.X + buttonRect.Width/2f + 3;
      float y      = offsetPosition.Y + buttonRect.Y + buttonRect.Height/2f;
      float aspect = 0.3f*buttonRect.Width;

      g.TranslateTransform(x, y);

      // For width 40 these two bars form a plus sign near (-8,10): the first spans x -14 to -2 and
      // y 8 to 12, the second x -10 to -6 and y 3.6 to 15.6.
      g.FillRectangle(brush, -buttonRect.Width/2f+aspect*0.5f, buttonRect.Width/4f-0.05f*buttonRect.Width, aspect, 0.1f*buttonRect.Width);
      g.FillRectangle(brush, -buttonRect.Width/4f, aspect*0.3f, 0.1f*buttonRect.Width, aspect);

      // After the 45 degree turn, the bar from -2 to 14 and the ring of diameter 12 centred at -8
      // lie on the same rotated axis.
      g.RotateTransform(45);
      g.FillRectangle(brush, -buttonRect.Width/2f+aspect*1.5f, -0.05f*buttonRect.Width, buttonRect.Width-2*aspect, 0.1f*buttonRect.Width);

      // The ring is stroked 3 wide in the brush's colour when the brush is a SolidBrush, and in
      // white otherwise.
      System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.White, 3);
      if(brush is System.Drawing.SolidBrush)
        pen = new System.Drawing.Pen(((System.Drawing.SolidBrush)brush).Color, 3);
      g.DrawEllipse(pen, -buttonRect.Width/2f+aspect-aspect*0.5f, -aspect*0.5f, aspect, aspect);

      g.Transform = oldTransform;
    }

    public static void DrawZoomOutIcon(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF buttonRect, System.Drawing.PointF offsetPosition) { 
      System.Drawing.Drawing2D.Matrix oldTransform = g.Transform.Clone();

      float x      = offsetPosition.X + buttonRect.X + buttonRect.Width/2f + 3;
      float y      = offsetPosition.Y + buttonRect.Y + buttonRect.Height/2f;
      float aspect = 0.3f*buttonRect.Width;

      g.TranslateTransform(x, y);

      // Only the horizontal bar of the zoom-in plus is drawn, giving a minus sign; the bar and
      // ring match.
      g.FillRectangle(brush, -buttonRect.Width/2f+aspect*0.5f, buttonRect.Width/4f-0.05f*buttonRect.Width, aspect, 0.1f*buttonRect.Width);

      g.RotateTransform(45);
      g.FillRectangle(brush, -buttonRect.Width/2f+aspect*1.5f, -0.05f*buttonRect.Width, buttonRect.Width-2*aspect, 0.1f*buttonRect.Width);

      System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.White, 3);
      if(brush is System.Drawing.SolidBrush)
        pen = new System.Drawing.Pen(((System.Drawing.SolidBrush)brush).Color, 3);
      g.DrawEllipse(pen, -buttonRect.Width/2f+aspect-aspect*0.5f, -aspect*0.5f, aspect, aspect);

      g.Transform = oldTransform;
    }

    /// <summary>
    /// Draws without touching the transform, relative to buttonRect's top-left plus 3. For 40 by 40
    /// this gives a right-pointing triangle from x 12 to 24 over y 12 to 28, and a 2-wide bar at x
    /// 26.
    /// </summary>
    public static void DrawNextIcon(System.Drawing.Graphics g, System.Drawing.Brush brush, System.Drawing.RectangleF buttonRect, System.Drawing.PointF offsetPosition) {
      float x      = offsetPosition.X + buttonRect.X + 3;
      float y      = offsetPosition.Y + buttonRect.Y;
      float aspect = 0.3f*buttonRect.Width;
      float size   = 0.1f*buttonRect.Width;

			System.Drawing.PointF[] pts = {
				new System.Drawing.PointF(x+aspect+0.0f*size, y+aspect),
				new System.Drawing.PointF(x+aspect+0.0f*size, y+buttonRect.Height-aspect),
				new System.Drawing.PointF(x+buttonRect.Width-aspect-size, y+buttonRect.Height/2)};


			g.FillRectangle(brush, x+buttonRect.Width-aspect-size*0.5f, y+aspect, size*0.5f, buttonRect.Height-2*aspect);
			g.FillPolygon(brush, pts);
		}
	}
}
