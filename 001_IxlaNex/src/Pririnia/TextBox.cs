/*
 * Shows wrapped text in a box with a scrollbar strip on its right, scrolling by pixel amounts.
 * Each Draw recomputes the maximum scroll from the measured text height and may auto-scroll while
 * the cursor hovers just outside the box. It then paints the text shifted up by the scroll value
 * and draws the bar through SubHScrollbar. A thumb drag keeps its value in m_newScrollValue, which
 * MouseMove updates and MouseUp commits to m_oldScrollValue.
 */
namespace Pririnia {
	public class TextBox : Control {
		private System.Drawing.PointF m_scrollDownPos;
		private bool      m_autoScroll = false;
		private int       m_autoScrollArea = 20;
		private float     m_oldScrollValue = 0;
		private float     m_newScrollValue = 0;
		private int       m_minScroll = 0;
		private int       m_maxScroll = 6;
		private bool      m_scrolling = false;
		private bool      m_showMouseOver = false;
		private System.Drawing.Font      m_font          = new System.Drawing.Font("Arial", 10);
		private string    m_text          = "[TextBox]";
		public TextBox() {}
		public string Text {
			get {
				return m_text;
			}
			set {
				m_text = value;
				// A new text starts from the top.
				m_oldScrollValue = 0;
				m_newScrollValue = 0;
			}
		}
    public System.Drawing.Font Font {
      get {
        return m_font;
      }
      set {
        m_font = value;
      }
    }

	  private System.Drawing.RectangleF TextRect() {
			// Ten pixels on the right are kept for the scrollbar strip, which is 8 wide and 2
			// shorter than the box.
			return new System.Drawing.RectangleF(Left, Top, Width-10, Height);
		}
	  private System.Drawing.RectangleF ScrollRect() {
			return new System.Drawing.RectangleF(Left+Width-10, Top, 8, Height-2);
		}
	  private float FontHeight(Pririnia pririnia, System.Drawing.Graphics g) {
			// Measurement is done with the pririnia zoom taken out, and the zoom is then put back onto
			// g.
			g.ScaleTransform(1/pririnia.Zoom, 1/pririnia.Zoom);
			float result = g.MeasureString("A", m_font).Height;
			g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
			return result;
		}

		public override void Draw(Pririnia pririnia, System.Drawing.Graphics g) {
			base.Draw(pririnia, g);

			System.Drawing.Brush brush = pririnia.TextBackground;
			System.Drawing.RectangleF r = TextRect();
      g.FillRectangle(brush, r.X, r.Y, r.Width-2, r.Height-2);

      int th = TextHeight(pririnia, g);
			// This is the overflow in pixels: text 250 high in a 100-high box allows 150 of
			// scroll. When the text fits, the value is zero or negative, and neither the thumb nor
			// auto-scroll appears.
			m_maxScroll = (int)(th - r.Height);

			if(m_autoScroll && !m_scrolling && (m_maxScroll-m_minScroll > 0)) {
				float ht = m_font.Height;
				System.Drawing.Point pos = pririnia.PointToClient(System.Windows.Forms.Cursor.Position);
				// The trigger band is m_autoScrollArea pixels above or below the box and within
				// its horizontal span. Each frame moves 2*DrawInterval/1000 font heights;
				// DrawInterval 50 with a 16-pixel font gives 1.6 pixels, clamped to
				// 0..m_maxScroll.
				if(pos.Y < Top && pos.Y >= Top-m_autoScrollArea && pos.X >= r.X && pos.X <= r.X+r.Width) {
					m_oldScrollValue -= 2*pririnia.DrawInterval/1000.0f*ht;
				} 
				if(pos.Y > Top+Height && pos.Y <= Top+Height+m_autoScrollArea && pos.X >= r.X && pos.X <= r.X+r.Width) {
					m_oldScrollValue += 2*pririnia.DrawInterval/1000.0f*ht;
				}
				if(m_oldScrollValue < 0) m_oldScrollValue = 0;
				if(m_oldScrollValue > m_maxScroll) m_oldScrollValue = m_maxScroll;
			}

			float scrollValue = m_oldScrollValue;
			if(m_scrolling) scrollValue = m_newScrollValue;
			if(m_text != null) {
        // Clipping hides lines moved outside the text rect. The layout rect grows by scrollValue
        // so lines scrolled into view are laid out and not cut off. Both the clip and the
        // translation are undone before the bar and border.
        g.SetClip(r);
				g.TranslateTransform(0, -scrollValue);

				System.Drawing.StringFormat format = new System.Drawing.StringFormat();
				format.Alignment = System.Drawing.StringAlignment.Near;
				format.LineAlignment = System.Drawing.StringAlignment.Near;
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        // Points are converted to pixels here: 10 pt at 96 DPI gives an em size of about 13.3.
        path.AddString(m_text, m_font.FontFamily, (int) m_font.Style, m_font.SizeInPoints*g.DpiY/72.0f, new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height+scrollValue-2), format);
        g.FillPath(pririnia.TextBrush, path);

				g.TranslateTransform(0, scrollValue);
				g.ResetClip();
			}
			SubHScrollbar.Draw(pririnia, g, ScrollRect(), scrollValue, m_minScroll, m_maxScroll, m_scrolling);

      System.Drawing.Pen controlBorderPen = pririnia.ControlBorderPen;
			PririniaDrawing.DrawAbsoluteBorder(pririnia, g, controlBorderPen, r.X, r.Y, r.Width-controlBorderPen.Width*2, r.Height-controlBorderPen.Width*2);
		}

		public override void MouseEnter(Pririnia pririnia) {
			if(m_showMouseOver) {
				pririnia.Cursor = System.Windows.Forms.Cursors.Hand;
			}
		}
		public override void MouseLeave(Pririnia pririnia) {
			if(m_showMouseOver) {
				pririnia.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}
    public override void MouseMove(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			base.MouseMove(pririnia, e);
			if(Visible) {
				if(m_scrolling) {
          System.Drawing.PointF mousePos = new System.Drawing.PointF(e.X, e.Y);
          // The live value is always computed from m_oldScrollValue plus the whole drag since
          // m_scrollDownPos, so repeated moves do not add up.
          m_newScrollValue = SubHScrollbar.Scroll(pririnia, ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, m_scrollDownPos, mousePos);
					pririnia.Cursor = System.Windows.Forms.Cursors.Hand;
				} else {
					if(SubHScrollbar.HitScrollTest(ScrollRect(), m_oldScrollValue, m_minScroll, m_maxScroll, e.X, e.Y)) {
						pririnia.Cursor = System.Windows.Forms.Cursors.Hand;
					} else {
						pririnia.Cursor = System.Windows.Forms.Cursors.Default;
					}
				}
			}
    }
		public override void MouseUp(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			base.MouseUp(pririnia, e);
			if(Visible) {
				if(m_scrolling) {
					m_oldScrollValue = m_newScrollValue;
				}
				m_scrolling = false;
			}
		}
		public override bool ReleaseInput(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
			// Input stays with the box for the whole drag.
			if(m_scrolling)
				return false;
			return base.ReleaseInput(pririnia, e);
		}

		public bool ShowMouseOver {
			get {
				return m_showMouseOver;
			}
			set {
				m_showMouseOver = value;
			}
		}

		public int TextHeight(Pririnia pririnia, System.Drawing.Graphics g) {
			string text = m_text;
			System.Drawing.RectangleF r = TextRect();
			g.ScaleTransform(1/pririnia.Zoom, 1/pririnia.Zoom);
			// The text is wrapped at the text rect width with the zoom taken out, and the height
			// is truncated to whole pixels.
			System.Drawing.SizeF sz = g.MeasureString(text, m_font, (int)r.Width);
			int result = (int)sz.Height;
			g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
			return result;
		}
    public bool AutoScroll {
      get {
        return m_autoScroll;
      }
      set {
        m_autoScroll = value;
      }
    }
    public int AutoScrollArea {
      get {
        return m_autoScrollArea;
      }
      set {
        m_autoScrollArea = value;
      }
    }
	}
}
