/*
 * Draws a text string inside the control's bounds by turning it into a glyph outline path and
 * filling that path with a brush from the Pririnia host. MouseEnter and MouseLeave keep
 * m_mouseOver in step with the pointer, which the next Draw reads to underline link text. They
 * change the host cursor only when ShowMouseOver is set.
 */
namespace Pririnia {
	public class Label : Control {
		private bool          m_linkBehaviour = false;
		private bool          m_mouseOver     = false;
		private bool          m_showMouseOver = false;
		private System.Drawing.Font  m_font          = new System.Drawing.Font("Arial", 10);
		private string        m_text          = "[Label]";
    private System.Drawing.StringAlignment m_alignment = System.Drawing.StringAlignment.Near;

		public Label() {}
		public string Text {
			get {
				return m_text;
			}
			set {
				m_text = value;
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

	  /// <summary>
	  /// Horizontal placement follows Alignment, and vertical placement is always top-aligned. The
	  /// font's Size is passed to AddString unconverted as the em size in path units. Nothing is
	  /// drawn when Text is null or the control is hidden.
	  /// </summary>
	  public override void Draw(Pririnia pririnia, System.Drawing.Graphics g) {
			base.Draw(pririnia, g);

			if(m_text != null && Visible) {
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(Left, Top, Width, Height);

        System.Drawing.StringFormat format = new System.Drawing.StringFormat();
        format.Alignment = m_alignment;
				format.LineAlignment = System.Drawing.StringAlignment.Near;
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);

				if(!m_linkBehaviour) {
          path.AddString(m_text, m_font.FontFamily, (int) (m_font.Style), m_font.Size, rect, format);
          g.FillPath(pririnia.LabelTextBrush, path);
				} else {
					// While the pointer is over a link, the style becomes Underline alone, so a
					// bold or italic font loses that style until the pointer leaves.
					if(m_mouseOver) {
            path.AddString(m_text, m_font.FontFamily, (int) (System.Drawing.FontStyle.Underline), m_font.Size, rect, format);
					} else {
            path.AddString(m_text, m_font.FontFamily, (int) (m_font.Style), m_font.Size, rect, format);
					}
					// Plain labels ignore Enabled; only link labels switch to the disabled brush.
					if(Enabled) {
						g.FillPath(pririnia.LinkTextBrush, path);
					} else {
						g.FillPath(pririnia.DisabledButtonForeground, path);
					}
				}
			}
		}
		public override void MouseEnter(Pririnia pririnia) {
			if(m_showMouseOver) {
				pririnia.Cursor = System.Windows.Forms.Cursors.Hand;
			}
			m_mouseOver = true;
		}
		public override void MouseLeave(Pririnia pririnia) {
			if(m_showMouseOver) {
				pririnia.Cursor = System.Windows.Forms.Cursors.Default;
			}
			m_mouseOver = false;
		}
    public override void MouseMove(Pririnia pririnia, System.Windows.Forms.MouseEventArgs e) {
      base.MouseMove(pririnia, e);
    }

		public bool ShowMouseOver {
			get {
				return m_showMouseOver;
			}
			set {
				m_showMouseOver = value;
			}
		}
    public System.Drawing.StringAlignment Alignment {
      get {
        return m_alignment;
      }
      set {
        m_alignment = value;
      }
    }

		public bool LinkBehaviour {
			get {
				return m_linkBehaviour;
			}
			set {
				m_linkBehaviour = value;
			}
		}
	}
}
