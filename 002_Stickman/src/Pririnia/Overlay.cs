/*
 * Dims everything outside its own rectangle by filling four strips of the host control in a
 * translucent colour, and returns false from ConquerInput.
 */
using System.Drawing;
using System.Windows.Forms;
using SvenLib;

namespace Pririnia
{
    public class Overlay : Control
    {
        Color m_overlayColor = Color.FromArgb(230, Color.White);

        public Overlay()
        {
        }

        public Color OverlayColor
        {
            get { return m_overlayColor; }
            set { m_overlayColor = value; }
        }

        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);
            SolidBrush brush = new SolidBrush(m_overlayColor);
            // With a host 800 by 600 and the overlay at Left 100, Top 50, 200 by 100, the strips
            // are the full-width band above y 50, the band below y 150, and left and right pieces
            // x 0 to 100 and x 300 to 800 between them.
            g.FillRectangle(brush, 0, 0, (float)pririnia.Control.Width, (float)Top);
            g.FillRectangle(brush, 0, (float)Top + (float)Height, (float)pririnia.Control.Width, (float)pririnia.Control.Height - ((float)Top + (float)Height));
            g.FillRectangle(brush, 0, (float)Top, (float)Left, (float)Height);
            g.FillRectangle(brush, (float)Left + (float)Width, (float)Top, (float)pririnia.Control.Width - ((float)Left + (float)Width), (float)Height);
        }

        public override bool ConquerInput(Pririnia pririnia, MouseEventArgs e)
        {
            return false;
        }
    }
}
