/*
 * Dims the whole host except this control's rectangle, using four strips of OverlayColor (white at
 * alpha 230 by default). ConquerInput returns false without consulting the base class.
 */
namespace Pririnia {
	public class Overlay : Control {
    private System.Drawing.Color m_overlayColor = System.Drawing.Color.FromArgb(230, System.Drawing.Color.White);
		public Overlay() {}

    public System.Drawing.Color OverlayColor {
      get {
        return m_overlayColor;
      }
      set {
        m_overlayColor = value;
      }
    }

		public override void Draw(Pririnia pririnia, System.Drawing.Graphics g) {
			base.Draw(pririnia, g);
			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(m_overlayColor);
			// The top and bottom strips span the full host width, while the side strips cover only
			// the rows from Top to Top+Height, so no area is painted twice.
			g.FillRectangle(brush, 0, 0, pririnia.Control.Width, Top);
			g.FillRectangle(brush, 0, Top+Height, pririnia.Control.Width, pririnia.Control.Height-(Top+Height));
			g.FillRectangle(brush, 0, Top, Left, Height);
			g.FillRectangle(brush, Left+Width, Top, pririnia.Control.Width-(Left+Width), Height);
		}

	public override bool ConquerInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
	  return false;
	}
	}
}
