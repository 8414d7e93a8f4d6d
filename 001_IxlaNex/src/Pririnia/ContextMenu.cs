/*
 * Draws a popup list of text items at the control's Left/Top, one row per item. The list is as
 * wide as the widest item text, and every row is as tall as the measured height of "A" in the menu
 * font. Draw measures both sizes and caches them in m_lastMaxWidth and m_lastFontHeight.
 * ConquerInput, ReleaseInput and MouseMove rebuild the same rectangle from those cached values, so
 * hit testing matches the last drawn frame. MouseMove highlights the row under the pointer, and
 * ProcessClick fires that item and MenuItemClicked, then clears the highlight.
 */
namespace Pririnia {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections;
    using System.Windows.Forms;

    public class ContextMenu : Control {
	    /// <summary>
	    /// Items in display order from top to bottom; MouseMove turns a row number straight into an
	    /// index here.
	    /// </summary>
	    ArrayList m_menuItems = new ArrayList();
	    /// <summary>
	    /// Highlighted item, or null for none. MouseMove only leaves it set to an enabled item.
	    /// </summary>
	    MenuItem m_selectedMenuItem = null;
        private Font m_font = new Font("Arial", 12);
        public Font Font { get { return m_font; } set { m_font = value; } }

        public ContextMenu() {
		
	    }

        public void AddMenuItem(MenuItem menuItem) {
            m_menuItems.Add(menuItem);
        }

        /// <summary>
        /// Sizes from the most recent Draw. The input handlers use them so they work without a
        /// Graphics.
        /// </summary>
        int m_lastMaxWidth;
        float m_lastFontHeight;

        /// <summary>
        /// Returns the widest item text in whole pixels (the width is truncated), or 0 when there
        /// are no items. The scale is divided by Zoom for the measurement and multiplied back
        /// afterwards, so the caller's transform is left as it was.
        /// </summary>
        public int MaxWidth(Pririnia pririnia, Graphics g) {
            int maxWidth = 0;
            g.ScaleTransform(1/pririnia.Zoom, 1/pririnia.Zoom);
            foreach(MenuItem item in m_menuItems) {
                string text = item.Text;
                SizeF sz = g.MeasureString(text, m_font);
                int width = (int)sz.Width;
                if(width > maxWidth) {
                    maxWidth = width;
                }
            }
            g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
            m_lastMaxWidth = maxWidth;
            return maxWidth;
        }

        /// <summary>
        /// Uses the height of "A" as the height of every row, under the same divide-and-restore
        /// scaling as MaxWidth.
        /// </summary>
        private float FontHeight(Pririnia pririnia, Graphics g) {
            g.ScaleTransform(1 / pririnia.Zoom, 1 / pririnia.Zoom);
            float fontHeight = g.MeasureString("A", m_font).Height;
            g.ScaleTransform(pririnia.Zoom, pririnia.Zoom);
            m_lastFontHeight = fontHeight;
            return fontHeight;
        }
        
	    public override void Draw(Pririnia pririnia, Graphics g) {
		    base.Draw (pririnia, g);

            int maxWidth = MaxWidth(pririnia, g);
            float fontHeight = FontHeight(pririnia, g);
            // One row per item: for example, 3 items with a row height of 18 give a box 54 high.
            RectangleF rc = new RectangleF(Left, Top, maxWidth, fontHeight * m_menuItems.Count);

            g.FillRectangle(pririnia.ContextMenuBackground, rc.X, rc.Y, rc.Width-2, rc.Height-2);

            float y = Top;
            StringFormat format = new StringFormat();
            foreach(MenuItem menuItem in m_menuItems) {
                GraphicsPath gp = new GraphicsPath(FillMode.Winding);
                // Each label is built as a path whose top-left is the row origin, then filled with
                // a brush chosen by state. The selected state is checked before the enabled state.
                gp.AddString(menuItem.Text, m_font.FontFamily, (int)m_font.Style, m_font.Size, new PointF(Left, y), format);
                if(m_selectedMenuItem == menuItem) {
                    g.FillRectangle(pririnia.SelectedTextBackground, rc.X, y, rc.Width-2, fontHeight-2);
                    g.FillPath(pririnia.SelectedTextBrush, gp);
                }
                else if(menuItem.Enabled) {
                    g.FillPath(pririnia.ContextMenuTextBrush, gp);
                }
                else {
                    g.FillPath(pririnia.DisabledMenuTextBrush, gp);
                }

                // Step down exactly one row, matching the row index that MouseMove computes.
                y += fontHeight;
            }

            Pen blackPen = pririnia.ControlBorderPen;
            // The border is inset by twice the pen width so it stays inside the menu rectangle.
            PririniaDrawing.DrawAbsoluteBorder(pririnia, g, blackPen, rc.X, rc.Y, rc.Width - 2 * blackPen.Width, rc.Height - 2 * blackPen.Width);
        }

        /// <summary>
        /// Claims input only when the pointer is inside the cached rectangle, edges included. It
        /// then makes itself the host's InputControl and returns true.
        /// </summary>
        public override bool ConquerInput(Pririnia pririnia, MouseEventArgs e) {
            int maxWidth = m_lastMaxWidth;
            float fontHeight = m_lastFontHeight;
            RectangleF rc = new RectangleF(Left, Top, maxWidth, fontHeight * m_menuItems.Count);

            if(e.X >= rc.X && e.Y >= rc.Y && e.X <= rc.X+rc.Width && e.Y <= rc.Y+rc.Height) {
				pririnia.InputControl = this;
				return true;
			}
			return false;
        }

        /// <summary>
        /// The inverse of ConquerInput's test: returns true, meaning give up input, only when the
        /// pointer is outside the rectangle. The host's handlers then clear InputControl.
        /// </summary>
        public override bool ReleaseInput(Pririnia pririnia, MouseEventArgs e) {
            int maxWidth = m_lastMaxWidth;
            float fontHeight = m_lastFontHeight;
            RectangleF rc = new RectangleF(Left, Top, maxWidth, fontHeight * m_menuItems.Count);
            if(e.X >= rc.X && e.Y >= rc.Y && e.X <= rc.X+rc.Width && e.Y <= rc.Y+rc.Height) {
                return false;
            }
            return true;
        }

        public override void MouseMove(Pririnia pririnia, MouseEventArgs e) {
		    base.MouseMove (pririnia, e);
            if(Visible) {
                int maxWidth = m_lastMaxWidth;
                float fontHeight = m_lastFontHeight;
                RectangleF rc = new RectangleF(Left, Top, maxWidth, fontHeight * m_menuItems.Count);

                // Converts the pointer height to a row. For example, with Top 100 and row height
                // 20, e.Y 145 gives 45/20 = 2.25, truncated to 2, the third item. A pointer above
                // or below the list keeps the previous selection.
                int index = (int)((e.Y - Top) / fontHeight);
                if(index >= 0 && index < m_menuItems.Count) {
                    m_selectedMenuItem = (MenuItem)m_menuItems[index];
                }
                // A disabled row never stays highlighted, so it can't be clicked.
                if(m_selectedMenuItem != null && !m_selectedMenuItem.Enabled) {
                    m_selectedMenuItem = null;
                }
            }
        }

        public override void ProcessClick(MouseEventArgs e) {
            base.ProcessClick(e);
            // The selected item is only processed when something is subscribed to MenuItemClicked.
            if(m_selectedMenuItem != null && MenuItemClicked != null) {
                if(m_selectedMenuItem.Enabled) {
                    m_selectedMenuItem.ProcessClicked(new EventArgs());
                    MenuItemClicked(this, new EventArgs());
                    // Cleared after firing, so another click needs a fresh hover first.
                    m_selectedMenuItem = null;
                }
            }
        }

	    public event EventHandler MenuItemClicked;
    }
}
