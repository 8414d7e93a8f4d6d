/*
 * Shows wrapped text clipped to the control, minus a 10-pixel strip on the right where a
 * SubHScrollbar thumb is drawn. Draw recomputes the scroll range from the measured text height on
 * every frame, and with AutoScroll moves the view while the cursor hovers just above or below the
 * box. While m_scrolling is set, MouseMove derives a tentative value from the drag and MouseUp
 * commits it to m_oldScrollValue; ReleaseInput holds input during that drag. Setting Text resets
 * the scroll to the top.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ImageLib;
using IxlaNex;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Pririnia
{
    public class TextBox : Control
    {
        PointF m_scrollDownPos;

        /// <summary>
        /// When true, hovering within m_autoScrollArea pixels above or below the text area scrolls
        /// it.
        /// </summary>
        bool m_autoScroll = false;
        int m_autoScrollArea = 20;

        /// <summary>
        /// Committed scroll offset in pixels; m_newScrollValue holds the value during a drag until
        /// MouseUp copies it here.
        /// </summary>
        float m_oldScrollValue = 0;
        float m_newScrollValue = 0;
        int m_minScroll = 0;
        /// <summary>
        /// Overwritten in every Draw as text height minus box height; negative when the text fits,
        /// which the scrollbar treats as no range.
        /// </summary>
        int m_maxScroll = 6;
        bool m_scrolling = false;
        bool m_showMouseOver = false;
        bool m_wasInside = false;

        Font m_font = new Font("Arial", 10);
        string m_text = "[TextBox]";

        public TextBox()
        {
        }

        public string Text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                m_oldScrollValue = 0;
                m_newScrollValue = 0;
            }
        }

        public Font Font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        RectangleF TextRect()
        {
            return new RectangleF(Left, Top, Width - 10, Height);
        }

        /// <summary>
        /// Track rectangle 8 wide in the right strip; SubHScrollbar derives the thumb from it, so
        /// the same rectangle must go to Draw, HitScrollTest and Scroll.
        /// </summary>
        RectangleF ScrollRect()
        {
            return new RectangleF(Left + Width - 10, Top, 8, Height - 2);
        }

        /// <summary>
        /// The measurement undoes pririnia.Zoom and then reapplies it, leaving the Graphics transform
        /// unchanged.
        /// </summary>
        float FontHeight(Pririnia pririnia, Graphics g)
        {
            g.ScaleTransform(1 / pririnia.Zoom, 1 / pririnia.Zoom);
            float height = g.MeasureString("A", m_font).Height;
            g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
            return height;
        }

        public override void Draw(Pririnia pririnia, Graphics g)
        {
            base.Draw(pririnia, g);
            Brush backBrush = pririnia.TextBackground;
            RectangleF rect = TextRect();
            g.FillRectangle(backBrush, rect.X, rect.Y, rect.Width - 2, rect.Height - 2);

            int textHeight = TextHeight(pririnia, g);
            // E.g. 300 pixels of text in a 200-high box gives a range of 100.
            m_maxScroll = (int)(textHeight - rect.Height);

            if (m_autoScroll)
                if (!m_scrolling)
                {
                    if (m_maxScroll - m_minScroll > 0)
                    {
                        float val = m_font.Height; // px/s
                        Point mouse = pririnia.PointToClient(Cursor.Position);
                        if (mouse.Y < this.Top && mouse.Y >= (this.Top - m_autoScrollArea) && mouse.X >= rect.X && mouse.X <= rect.X + rect.Width)
                        {
                            // Speed is twice the font line height per second, applied per frame: a
                            // 16-pixel font with a 40 ms draw interval moves 2 × 0.04 × 16 = 1.28
                            // pixels.
                            m_oldScrollValue -= 2 * ((float)pririnia.DrawInterval / 1000) * val;
                        }
                        if (mouse.Y > this.Top + this.Height && mouse.Y <= this.Top + this.Height + m_autoScrollArea && mouse.X >= rect.X && mouse.X <= rect.X + rect.Width)
                        {
                            m_oldScrollValue += 2 * ((float)pririnia.DrawInterval / 1000) * val;
                        }
                        // Auto-scrolling is clamped to 0 through the range computed above.
                        if (m_oldScrollValue < 0)
                        {
                            m_oldScrollValue = 0;
                        }
                        if (m_oldScrollValue > m_maxScroll)
                        {
                            m_oldScrollValue = m_maxScroll;
                        }
                    }
                }
            float scroll = m_oldScrollValue;
            if (m_scrolling)
                scroll = m_newScrollValue;
            if (m_text!=null)
            {
                g.SetClip(rect);

                // Text is shifted up by the scroll amount and clipped to the text rectangle, and
                // the layout box is made taller by the same amount so lines scrolled into view are
                // still laid out.
                g.TranslateTransform(0, -scroll);

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                GraphicsPath path = new GraphicsPath(FillMode.Winding);
                // Point size is converted to pixels for the path: 10 pt at 96 dpi gives 10 × 96 /
                // 72 ≈ 13.3.
                path.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.SizeInPoints * g.DpiY / 72.0f, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height + scroll-2), format);
                g.FillPath(pririnia.TextBrush, path);

                // Undoing the translation and clip before the scrollbar and border keeps them
                // fixed while the text scrolls.
                g.TranslateTransform(0, scroll);

                g.ResetClip();
            }

            SubHScrollbar.Draw(pririnia, g, ScrollRect(), scroll, m_minScroll, m_maxScroll, m_scrolling);

            Pen pen = pririnia.ControlBorderPen;
            PririniaDrawing.DrawAbsoluteBorder(pririnia, g, pen, rect.X, rect.Y, rect.Width - pen.Width * 2, rect.Height - pen.Width * 2);
        }

        public override void MouseEnter(Pririnia pririnia)
        {
            if (m_showMouseOver)
                pririnia.Cursor = Cursors.Hand;
        }

        public override void MouseLeave(Pririnia pririnia)
        {
            if (m_showMouseOver)
                pririnia.Cursor = Cursors.Default;
        }

        public override void MouseMove(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseMove(pririnia, e);
            if (Visible)
            {
                if (m_scrolling)
                {
                    PointF pos = new PointF((float)e.X, (float)e.Y);
                    m_newScrollValue = SubHScrollbar.Scroll(pririnia, ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, m_scrollDownPos, pos);
                    pririnia.Cursor = Cursors.Hand;
                }
                else
                {
                    // Outside a drag, the hand cursor marks that the pointer is over the thumb.
                    if (SubHScrollbar.HitScrollTest(ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, e.X, e.Y))
                        pririnia.Cursor = Cursors.Hand;
                    else
                        pririnia.Cursor = Cursors.Default;
                }
            }
        }

        public override void MouseUp(Pririnia pririnia, MouseEventArgs e)
        {
            base.MouseUp(pririnia, e);
            if (Visible)
            {
                if (m_scrolling)
                    m_oldScrollValue = m_newScrollValue;
                m_scrolling = false;
            }
        }
		public override bool ReleaseInput(Pririnia pririnia, MouseEventArgs e)
		{
			// Returning false while dragging the scrollbar keeps the base from releasing input.
			if (m_scrolling)
			{
				return false;
			}
			else
			{
                return base.ReleaseInput(pririnia, e);
			}
		}

        public bool ShowMouseOver
        {
            get { return m_showMouseOver; }
            set { m_showMouseOver = value; }
        }

        public int TextHeight(Pririnia pririnia, Graphics g)
        {
            string text = m_text;
            RectangleF rect = TextRect();
            // Zoom is removed for the measurement and restored after, so the height is in unzoomed
            // units and the transform is left as it was; text wraps at the text rectangle's width.
            g.ScaleTransform(1 / pririnia.Zoom, 1 / pririnia.Zoom);
            SizeF size = g.MeasureString(text, m_font, (int)rect.Width);
            int textHeight = (int)(size.Height);
            g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
            return textHeight;
        }

        public bool AutoScroll
        {
            get { return m_autoScroll; }
            set { m_autoScroll = value; }
        }

        public int AutoScrollArea
        {
            get { return m_autoScrollArea; }
            set { m_autoScrollArea = value; }
        }
    }
}
