/*
 * Draws a popup list of text items, one row per item, sized to the widest item text and to the
 * measured height of a capital letter, and tracks which row the pointer is over. Draw measures
 * both sizes and caches them. ConquerInput, ReleaseInput and MouseMove hit-test against the cached
 * values, so before the first Draw the hit area is the single point (Left, Top). Hovering selects
 * a row, and a click fires that item and MenuItemClicked, then clears the selection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pririnia {

public class ContextMenu : Control {
    private ArrayList m_menuItems  = new ArrayList();
    private MenuItem  m_selectedMenuItem = null;

    private Font m_font = new Font("Arial", 12);

    private int   m_lastMaxWidth;
    private float m_lastFontHeight;

    public ContextMenu() {}

    public Font Font {
	get {
	    return m_font;
	}
	set {
	    m_font = value;
	}
    }

    public void AddMenuItem(MenuItem menuItem) {
	m_menuItems.Add(menuItem);
    }

    /// <summary>
    /// Returns the widest item text, truncated to whole units (83.7 becomes 83), or 0 when there
    /// are no items. The zoom scale is undone for measuring and then reapplied, and the result is
    /// cached for hit-testing.
    /// </summary>
    public int MaxWidth(Pririnia pririnia, Graphics g) {
	int maxWidth = 0;
	
	g.ScaleTransform(1.0F/pririnia.Zoom, 1.0F/pririnia.Zoom); 
	foreach(MenuItem menuItem in m_menuItems) {
	    string s                = menuItem.Text;
	    SizeF  stringSize       = g.MeasureString(s, m_font);
	    int    stringSizeWidth  = (int) stringSize.Width;
	    if (stringSizeWidth > maxWidth) 
		maxWidth = stringSizeWidth;
	}
	g.ScaleTransform(pririnia.Zoom, pririnia.Zoom); 
	
	m_lastMaxWidth = maxWidth;
	return maxWidth;
    }

    /// <summary>
    /// Row height used for every item, measured on "A" with the zoom undone as in MaxWidth, and
    /// cached for MouseMove and the hit tests.
    /// </summary>
    private float FontHeight(Pririnia pririnia, Graphics g) {
	g.ScaleTransform(1.0F/pririnia.Zoom, 1.0F/pririnia.Zoom); 
	float height = g.MeasureString("A", m_font).Height;
	g.ScaleTransform(pririnia.Zoom, pririnia.Zoom); 
	
	m_lastFontHeight = height;
	return height;
    }

    public override void Draw(Pririnia pririnia, Graphics g) {
	base.Draw(pririnia, g);

	int maxWidth   = MaxWidth(pririnia, g);
	float fontHeight = FontHeight(pririnia, g);

	// Full menu area: maxWidth wide and one fontHeight row per item, so 4 items with a row height
	// of 20 give a height of 80.
	RectangleF r
	    = new RectangleF(Left,
			     Top,
			     maxWidth,
			     fontHeight*m_menuItems.Count);
        g.FillRectangle(pririnia.ContextMenuBackground,
			r.X,
			r.Y,
			r.Width-2,
			r.Height-2);

	float curY = Top;
	StringFormat stringFormat = new StringFormat();
	foreach(MenuItem menuItem in m_menuItems) {
	    GraphicsPath stringPath = new GraphicsPath(FillMode.Winding);
      	    stringPath.AddString(menuItem.Text,
				 m_font.FontFamily, 
				 (int) m_font.Style,
				 m_font.Size,
				 new PointF(Left,
					    curY),
				 stringFormat);
	    // Selection is checked before Enabled, and MouseMove drops a selected item that is
	    // disabled.
	    if (m_selectedMenuItem == menuItem) {
		g.FillRectangle(pririnia.SelectedTextBackground,
				r.X,
				curY,
				r.Width-2,
				fontHeight-2);
	        g.FillPath(pririnia.SelectedTextBrush,
			   stringPath);
	    } else if(menuItem.Enabled) {
		g.FillPath(pririnia.ContextMenuTextBrush,
			   stringPath);
	    } else {
		g.FillPath(pririnia.DisabledMenuTextBrush,
			   stringPath);
	    }

	    curY += fontHeight;
	}

	Pen pen = pririnia.ControlBorderPen;
	PririniaDrawing.DrawAbsoluteBorder(pririnia,
				       g,
				       pen,
				       r.X,
				       r.Y,
				       r.Width-2*pen.Width,
				       r.Height-2*pen.Width);
    }

    /// <summary>
    /// Claims the pointer when it is inside the cached menu area, edges included, by making itself
    /// Pririnia's input control and returning true; otherwise it returns false.
    /// </summary>
    public override bool ConquerInput(Pririnia pririnia, MouseEventArgs e) {
	int   maxWidth      = m_lastMaxWidth; 
	float fontHeight    = m_lastFontHeight; 
	RectangleF r = new RectangleF(Left,
				      Top,
				      maxWidth,
				      fontHeight*m_menuItems.Count);

	if (e.X >= r.X &&
	    e.Y >= r.Y &&
	    e.X <= r.X+r.Width &&
	    e.Y <= r.Y+r.Height) {
	    pririnia.InputControl = this;
	    return true;
	} 
	
	return false;
    }

    /// <summary>
    /// Inverse of ConquerInput: false keeps input while the pointer is inside, and true lets
    /// Pririnia's MouseMove clear the input control and offer the event to the tree again.
    /// </summary>
    public override bool ReleaseInput(Pririnia pririnia, MouseEventArgs e) {
	int   maxWidth      = m_lastMaxWidth; 
	float fontHeight    = m_lastFontHeight; 
	RectangleF r = new RectangleF(Left,
				      Top,
				      maxWidth,
				      fontHeight*m_menuItems.Count);

	if (e.X >= r.X &&
	    e.Y >= r.Y &&
	    e.X <= r.X+r.Width &&
	    e.Y <= r.Y+r.Height) {
	    return false;
	} 
	
	return true;
    }    

    public override void MouseMove(Pririnia pririnia, MouseEventArgs e) {
	base.MouseMove(pririnia, e);

	if (Visible) {
	    float fontHeight    = m_lastFontHeight; 
	    
	    // Row under the pointer, truncated: with Top 100, row height 20 and Y 145, 45/20 = 2.25
	    // gives row 2. An out-of-range row keeps the previous selection.
	    int index = (int) ((e.Y-Top)/fontHeight);
                                                                                
	    if (index >= 0 && index < m_menuItems.Count)
		m_selectedMenuItem = (MenuItem) 
		    m_menuItems[index];
	    // A disabled row ends with nothing selected, so it is neither highlighted nor clickable.
	    if (m_selectedMenuItem != null && !m_selectedMenuItem.Enabled)
		m_selectedMenuItem = null;
	}
    }

    public event EventHandler MenuItemClicked;
    public override void ProcessClick(MouseEventArgs e) {
	base.ProcessClick(e);

	// Nothing happens without a MenuItemClicked subscriber, not even the item's own
	// ProcessClicked. The item is notified first, then the menu event is raised.
	if (m_selectedMenuItem != null &&
	    MenuItemClicked != null &&
	    m_selectedMenuItem.Enabled) {
	    m_selectedMenuItem.ProcessClicked(new EventArgs());
	    MenuItemClicked(this, new EventArgs());
	    m_selectedMenuItem = null;
	}
    }
}

}
