/*
 * Push button that paints a background for its state, centred text (rotated for tall buttons) and
 * a border. A press fills the button with the back colour; on release MouseUp stores when a fade
 * should end, and Draw lowers that fill's alpha to zero over m_mouseUpFadeTime seconds of
 * pririnia.Time, then clears the press flags. MouseLeave clears the flags at once, ending any
 * fade.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ImageLib;
using IxlaNex;

namespace Pririnia
{
    public class TextButton : Control
    {
        bool m_checked = false;
        /// <summary>
        /// Fade length in seconds of pririnia.Time.
        /// </summary>
        float m_mouseUpFadeTime = 0.3f;
        bool m_mouseUp = false;
        bool m_mouseDown = false;
        /// <summary>
        /// Time at which the release fade ends, not when the release happened.
        /// </summary>
        float m_mouseUpTime = 0;

        string m_text = "[Button]";
        Font m_font = new Font("Arial", 12, FontStyle.Bold);

        public TextButton()
        {
        }

        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);
            if (Visible)
            {
                if (m_mouseUp)
                {
                    // Past the fade's end time the press state is dropped, so the fill below
                    // stops.
                    if (pririnia.Time - m_mouseUpTime > 0)
                    {
                        m_mouseDown = false;
                        m_mouseUp = false;
                    }
                }

                RectangleF rect = new RectangleF(Left, Top, Width, Height);

                Brush b;
                // Checked takes priority and draws a solid fill whatever Enabled or the press
                // state.
                if (m_checked)
                {
                    g.FillRectangle(new SolidBrush(pririnia.ButtonBackColor), rect.X, rect.Y, rect.Width, rect.Height);
                }
                else if (Enabled)
                {
                    // The selected brush shows while this button is the host's input control.
                    if (pririnia.InputControl != this)
                        g.FillRectangle(pririnia.ButtonBackground, rect.X, rect.Y, rect.Width, rect.Height);
                    else
                        g.FillRectangle(pririnia.ButtonSelectedBrush, rect.X, rect.Y, rect.Width, rect.Height);

                    if (m_mouseDown)
                    {
                        if (m_mouseUp)
                        {
                            // Alpha falls linearly from 255 at release to 0 at the end: with a 0.3
                            // s fade, 0.15 s after release gives 255 × 0.15 / 0.3 = 127.
                            b = new SolidBrush(Color.FromArgb((int)(255 * (m_mouseUpTime - pririnia.Time) / m_mouseUpFadeTime), pririnia.ButtonBackColor));
                            g.FillRectangle(b, rect.X, rect.Y, rect.Width, rect.Height);
                        }
                        else
                        {
                            g.FillRectangle(new SolidBrush(pririnia.ButtonBackColor), rect.X, rect.Y, rect.Width, rect.Height);
                        }
                    }
                }
                else
                {
                    g.FillRectangle(pririnia.DisabledButtonBackground, rect.X, rect.Y, rect.Width, rect.Height);
                }

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                GraphicsPath path = new GraphicsPath(FillMode.Winding);
                // Buttons at least as wide as tall draw the text horizontally in the rectangle.
                if (Width >= Height)
                {
                    path.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size, rect, format);
                    g.FillPath(pririnia.ButtonForeground, path);
                }
                else
                {
                    // For tall buttons the text is laid out at the origin in a box with width and
                    // height swapped, then moved to the bottom-left corner and turned -90 degrees
                    // so it reads bottom to top; the transform is restored afterwards.
                    path.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size, new RectangleF(0, 0, rect.Height, rect.Width), format);
                    Matrix m = g.Transform.Clone();
                    g.TranslateTransform(rect.X, rect.Y + rect.Height);
                    g.RotateTransform(-90);
                    g.FillPath(pririnia.ButtonForeground, path);
                    g.Transform = m;
                }


                Pen border = new Pen(pririnia.ButtonBackColor, 2);
                PririniaDrawing.DrawAbsoluteBorder(pririnia, g, border, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }


        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        public override void MouseDown(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseDown(pririnia, e);
            // A new press cancels any fade still running by clearing m_mouseUp.
            m_mouseDown = true;
            m_mouseUp = false;
        }

        public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseUp(pririnia, e);
            m_mouseUpTime = pririnia.Time+m_mouseUpFadeTime;
            m_mouseUp = true;
        }

        public override void MouseLeave(Pririnia pririnia)
        {
            base.MouseLeave(pririnia);
            m_mouseUp = false;
            m_mouseDown = false;
        }


        public bool Checked
        {
            get { return m_checked; }
            set { m_checked = value; }
        }
    }
}
