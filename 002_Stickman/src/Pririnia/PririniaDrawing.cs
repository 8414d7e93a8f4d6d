/*
 * Draws a border and small vector icons with a single brush inside a button rect shifted by an
 * offset. The icon helpers clone the current transform, move the origin to the icon center, draw
 * in center-relative units scaled from the rect width, and restore the transform. DrawNextIcon and
 * DrawAbsoluteBorder draw in plain coordinates and leave the transform alone.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pririnia {
public class PririniaDrawing {
    /// <summary>
    /// Takes the Pririnia but draws only a plain rectangle outline with the given pen.
    /// </summary>
    public static void DrawAbsoluteBorder(Pririnia pririnia,
					  Graphics g,
					  Pen pen,
					  float x,
					  float y,
					  float width,
					  float height) {
	g.DrawRectangle(pen,
			x,
			y,
			width,
			height);
    }

    /// <summary>
    /// Two crossed bars through the center plus an arrowhead at each end. With width 20,
    /// strikeWidth is 6, the horizontal bar runs from -4 to 4 and is 2 thick, and the arrow tip
    /// sits at -7.
    /// </summary>
    public static void DrawMoveIcon(Graphics g,
				    Brush brush,
				    RectangleF buttonRect,
				    PointF offsetPosition) {
	Matrix m = g.Transform.Clone();
	
	float xIcon = offsetPosition.X+buttonRect.X+buttonRect.Width/2;
	float yIcon = offsetPosition.Y+buttonRect.Y+buttonRect.Height/2;
	
	float strikeWidth = 0.30F*buttonRect.Width;
	g.TranslateTransform(xIcon, yIcon);
	g.FillRectangle(brush,
			-buttonRect.Width/2+strikeWidth,
			-0.05F*buttonRect.Width,
			buttonRect.Width-2*strikeWidth,
			0.1F*buttonRect.Width);
	g.FillRectangle(brush,
			-0.05F*buttonRect.Height,
			-buttonRect.Height/2+strikeWidth,
			0.1F*buttonRect.Width,
			buttonRect.Height-2*strikeWidth);

	PointF[] iconArrow = new PointF[] {
	    new PointF(-buttonRect.Width/2+0.50F*strikeWidth,    0),
	    new PointF(-strikeWidth*0.5F,                        -strikeWidth*0.5F),
	    new PointF(-strikeWidth*0.5F,                        0),
	    new PointF(-strikeWidth*0.5F,                        strikeWidth*0.5F)
	};
	// The same left-pointing arrow is drawn four times, turning the frame 90 degrees after each,
	// which gives arrows on all four sides.
	for (int angle = 0; angle < 4; angle++) {
	    g.FillPolygon(brush, iconArrow);    
	    g.RotateTransform(90);
	}

	// Restores the clone, undoing the translation and the rotations.
	g.Transform = m;
    }

    /// <summary>
    /// A ring with a diagonal handle and a small plus, centred 3 units right of the rect center.
    /// With width 20 the ring, in the 45-degree frame, has radius 3 around (-4, 0), and the handle
    /// starts at -1, on the ring's edge.
    /// </summary>
    public static void DrawZoomInIcon(Graphics g,
				      Brush brush,
				      RectangleF buttonRect,
				      PointF offsetPosition) {
	Matrix m = g.Transform.Clone();
	
	float xIcon = offsetPosition.X+buttonRect.X+buttonRect.Width/2+3;
	float yIcon = offsetPosition.Y+buttonRect.Y+buttonRect.Height/2;
	
	float strikeWidth = 0.30F*buttonRect.Width;
	g.TranslateTransform(xIcon, yIcon);
	g.FillRectangle(brush,
			-buttonRect.Width/2+strikeWidth*0.50F,
                        buttonRect.Width/4-0.05F*buttonRect.Width,
			strikeWidth,
			0.1F*buttonRect.Width);
	// Vertical stroke of the plus; DrawZoomOutIcon draws the same icon without it.
	g.FillRectangle(brush,
			-buttonRect.Width/4,
                        strikeWidth*0.30F,
			0.1F*buttonRect.Width,
			strikeWidth);

	// Everything after this is drawn in the frame turned 45 degrees.
	g.RotateTransform(45);
	g.FillRectangle(brush,
			-buttonRect.Width/2+strikeWidth*1.5F,
			-0.05F*buttonRect.Width,
			buttonRect.Width-2*strikeWidth,
			0.1F*buttonRect.Width);

	// The ring takes the brush color only for a SolidBrush; any other brush gives a white ring.
	Pen circlePen = new Pen(Color.White, 3);
	if (brush is SolidBrush) 
	    circlePen = new Pen(((SolidBrush) brush).Color, 3);
	g.DrawEllipse(circlePen,
		      -buttonRect.Width/2+strikeWidth-strikeWidth*0.50F,
		      -strikeWidth*0.50F,
		      strikeWidth,
		      strikeWidth);

	g.Transform = m;
    }

    public static void DrawZoomOutIcon(Graphics g,
				       Brush brush,
				       RectangleF buttonRect,
				       PointF offsetPosition) {
	Matrix m = g.Transform.Clone();
	
	float xIcon = offsetPosition.X+buttonRect.X+buttonRect.Width/2+3;
	float yIcon = offsetPosition.Y+buttonRect.Y+buttonRect.Height/2;
	
	float strikeWidth = 0.30F*buttonRect.Width;
	g.TranslateTransform(xIcon, yIcon);
	// Horizontal stroke only, which leaves a minus beside the ring.
	g.FillRectangle(brush,
			-buttonRect.Width/2+strikeWidth*0.50F,
                        buttonRect.Width/4-0.05F*buttonRect.Width,
			strikeWidth,
			0.1F*buttonRect.Width);

	g.RotateTransform(45);
	g.FillRectangle(brush,
			-buttonRect.Width/2+strikeWidth*1.5F,
			-0.05F*buttonRect.Width,
			buttonRect.Width-2*strikeWidth,
			0.1F*buttonRect.Width);
	
	Pen circlePen = new Pen(Color.White, 3);
	if (brush is SolidBrush) 
	    circlePen = new Pen(((SolidBrush) brush).Color, 3);
	g.DrawEllipse(circlePen,
		      -buttonRect.Width/2+strikeWidth-strikeWidth*0.50F,
		      -strikeWidth*0.50F,
		      strikeWidth,
		      strikeWidth);
	
	g.Transform = m;
    }
	
    /// <summary>
    /// A triangle pointing right plus a thin stripe after its tip, in absolute coordinates shifted
    /// 3 right. With width and height 20, the triangle spans x+6 to x+12 and from y+6 to y+14, and
    /// the stripe, 1 wide, starts at x+13.
    /// </summary>
    public static void DrawNextIcon(Graphics g,
				    Brush brush,
				    RectangleF buttonRect,
				    PointF offsetPosition) {
	float x = offsetPosition.X+buttonRect.X+3;
	float y = offsetPosition.Y+buttonRect.Y;
	
	float stripeSpace = 0.30F*buttonRect.Width;
	float stripeWidth = 0.10F*buttonRect.Width;
	PointF[] iconArrow = new PointF[] {
	    new PointF(x+stripeSpace+stripeWidth-stripeWidth, y+stripeSpace),
	    new PointF(x+stripeSpace+stripeWidth-stripeWidth, y+buttonRect.Height-stripeSpace),
	    new PointF(x+buttonRect.Width-stripeSpace-stripeWidth, y+buttonRect.Height/2)
	};
	
	g.FillRectangle(brush,
			x+buttonRect.Width-stripeSpace-stripeWidth/2,
			y+stripeSpace,
			stripeWidth/2,
			buttonRect.Height-2*stripeSpace);
        g.FillPolygon(brush, iconArrow);	
    }
}

}
