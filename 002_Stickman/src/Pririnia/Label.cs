/*
 * Renders one text string as a filled GraphicsPath laid out in the control's bounds. It uses the
 * chosen horizontal alignment and top line alignment. In link mode, MouseEnter and MouseLeave
 * toggle a hover flag that Draw reads to underline the text, and the fill brush depends on
 * Enabled; otherwise the plain label brush is used. The cursor switches to a hand on hover only
 * when ShowMouseOver is set.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Pririnia
{
    public class Label : Control
    {
        bool m_linkBehaviour = false;
        bool m_mouseOver = false;
        /// <summary>
        /// When true, MouseEnter and MouseLeave also set the host's cursor; this flag does not
        /// change how the text is drawn.
        /// </summary>
        bool m_showMouseOver = false;
        bool m_wasInside = false;

        Font m_font = new Font("Arial", 10);
        string m_text = "[Label]";

        StringAlignment m_alignment = StringAlignment.Near;

        public Label()
        {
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

        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);
            // base.Draw still runs for a null or hidden label; only the text is skipped.
            if (m_text!=null&&Visible)
            {
                RectangleF rect = new RectangleF(Left, Top, Width, Height);
                StringFormat format = new StringFormat();
                format.Alignment = m_alignment;
                format.LineAlignment = StringAlignment.Near;

                GraphicsPath path = new GraphicsPath(FillMode.Winding);
                if (!m_linkBehaviour)
                {
                    path.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size, rect, format);
                    g.FillPath(pririnia.LabelTextBrush, path);
                }
                else
                {
                    if (m_mouseOver)
                        path.AddString(m_text, m_font.FontFamily, (int)FontStyle.Underline, m_font.Size, rect, format);
                    else
                        path.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size, rect, format);
                    if (this.Enabled)
                        g.FillPath(pririnia.LinkTextBrush, path);
                    else
                        g.FillPath(pririnia.DisabledButtonForeground, path);
                }
            }
        }

        public override void MouseEnter(Pririnia pririnia)
        {
            if (m_showMouseOver)
                pririnia.Cursor = Cursors.Hand;
            m_mouseOver = true;
        }

        public override void MouseLeave(Pririnia pririnia)
        {
            if (m_showMouseOver)
                pririnia.Cursor = Cursors.Default;
            m_mouseOver = false;
        }

        public override void MouseMove(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseMove(pririnia, e);
        }

        public bool ShowMouseOver
        {
            get { return m_showMouseOver; }
            set { m_showMouseOver = value; }
        }

        public StringAlignment Alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; }
        }

        /// <summary>
        /// Switches Draw to the link colours and the hover underline; hover tracking in MouseEnter
        /// and MouseLeave runs either way.
        /// </summary>
        public bool LinkBehaviour
        {
            get { return m_linkBehaviour; }
            set { m_linkBehaviour = value; }
        }
    }
}
