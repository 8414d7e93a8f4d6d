/*
 * Renders a tree of custom controls into an off-screen bitmap fixed at the form's starting size,
 * then scales that bitmap onto the form. A 100 ms timer redraws the tree while the form's window
 * is active and refreshes the form, whose Paint handler recomputes the zoom and copies the scaled
 * bitmap. Mouse events are divided by the zoom and go to the one control holding input; when it
 * lets go, MouseMove offers the event to the tree again. While a dialog is set, this instance
 * ignores the mouse and draws the dialog over a translucent overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using IxlaNex;

namespace Pririnia {
public class Pririnia {
    /// <summary>
    /// TREEVIEW and LISTBOX build the same class, as do GROUP and PANEL; see AddControl.
    /// </summary>
    public enum CONTROL_TYPE {
	LABEL,
	TEXTBOX,
	BUTTON,
	LISTBOX,
	TREEVIEW,
	PICTUREBOX,
	PANEL,
	CONTEXT_MENU,
	GROUP,
	TEXTBUTTON,
	OVERLAY
    };

    /// <summary>
    /// Raised at the start of every DrawInterface, before any control is drawn.
    /// </summary>
    public event EventHandler PrepareDrawing;

    /// <summary>
    /// Kept at the form's original size. It is null until the first DrawBackBuffer and is dropped
    /// when the form reaches zero width or height; Dialog takes the parent's bitmap.
    /// </summary>
    protected Bitmap            m_backBuffer     = null;

    /// <summary>
    /// The form whose events drive input and whose size sets the zoom.
    /// </summary>
    private System.Windows.Forms.Control m_form;
    private System.Windows.Forms.Timer   m_timer;

    private Dialog        m_dialog         = null;
    /// <summary>
    /// Receives MouseMove, MouseDown and MouseUp until its ReleaseInput returns true; while it is
    /// null, moves are routed to m_root.ConquerInput.
    /// </summary>
    private Control       m_inputControl   = null;
    /// <summary>
    /// Rendered height divided by original height; form mouse coordinates are divided by it to
    /// reach bitmap coordinates.
    /// </summary>
    private float         m_zoom           = 1.0F;

    private Hashtable     m_controls       = new Hashtable();
    /// <summary>
    /// Top of the control tree; parents and name lookups go through its FindChild.
    /// </summary>
    private Control       m_root           = new Control();

    /// <summary>
    /// Defaults for a light background; DetectBackgroundColor replaces them in the constructor.
    /// </summary>
    private Brush         m_textBackground        
	= new SolidBrush(Color.FromArgb(150, Color.White));
    private Brush         m_treeViewBackground        
	= new SolidBrush(Color.FromArgb(150, Color.White));
    private Brush         m_textBrush
	= Brushes.Black;
    private Brush         m_labelTextBrush        
	= new SolidBrush(Color.FromArgb(200, Color.Black));
    private Brush         m_linkTextBrush        
	= new SolidBrush(Color.FromArgb(200, Color.DarkBlue));

    private Brush         m_selectedTextBrush        
	= Brushes.White;
    private Brush         m_selectedTextBackground        
	= Brushes.DarkBlue;
    private Pen           m_controlBorderPen        
	= new Pen(Brushes.LightGray, 1.0F);
    private Pen           m_scrollbarBorderPen
	= new Pen(Brushes.DarkGray, 1.0F);
    private Brush         m_scrollbarBackground
	= new SolidBrush(Color.FromArgb(50, Color.Black));

    private Brush         m_contextMenuBackground
	= new SolidBrush(Color.FromArgb(200, Color.Black));
    private Brush         m_contextMenuTextBrush
	= Brushes.White;
    private Brush         m_disabledMenuTextBrush
	= Brushes.Gray;

    private Brush         m_overlayBrush
	= new SolidBrush(Color.FromArgb(50, Color.Black));

    private Brush         m_treeViewInactiveDraggedBackground        
	= new SolidBrush(Color.FromArgb(50, Color.Black));

    private object        m_dummy;
    private long          m_timeStart;
    /// <summary>
    /// Seconds since construction, refreshed on each rendering tick.
    /// </summary>
    private float         m_time = 0;
    /// <summary>
    /// True while a tick renders into the back buffer; DrawBackBuffer copies nothing while it is
    /// set.
    /// </summary>
    private bool          m_isDrawing    = false;

    private Color         m_buttonBackColor
        = Color.Black;
    private Brush         m_buttonSelectedBrush
	= Brushes.Blue;
    private Brush         m_buttonBackground
	= Brushes.Blue;
    private Brush         m_buttonForeground
	= Brushes.White;

    private Brush         m_disabledButtonBackground
	= Brushes.LightGray;
    private Brush         m_disabledButtonForeground
	= Brushes.Gray;

    /// <summary>
    /// Form size at construction; it fixes the bitmap size and the coordinate space controls are
    /// laid out in.
    /// </summary>
    private int           m_originalHeight = 0;
    private int           m_originalWidth  = 0;

    /// <summary>
    /// Hooks the form's paint, mouse and color events, picks the palette, then starts rendering.
    /// </summary>
    public Pririnia(System.Windows.Forms.Control form) {
	m_dummy   = new object();

	m_form = form;
	m_form.Paint += 
	    new PaintEventHandler(m_form_Paint);
	m_form.MouseMove += 
	    new MouseEventHandler(m_form_MouseMove);
	m_form.MouseDown +=
	    new MouseEventHandler(m_form_MouseDown);
	m_form.MouseUp +=
	    new MouseEventHandler(m_form_MouseUp);
	m_form.BackColorChanged += 
	    new EventHandler(m_form_BackColorChanged);
        // on linux, mono icewm form gets stuck in dragging when the mouse is 
	// released and leaves the form at the same time
        m_form.MouseLeave += 
	    new EventHandler(m_form_MouseLeave);

	// Recorded once, so later resizes change only m_zoom.
	m_originalHeight = m_form.Height;
	m_originalWidth  = m_form.Width;
	
	DetectBackgroundColor();

	// Start point for Time; from here the timer renders every 100 ms.
	m_timeStart = Environment.TickCount;
	m_timer     = new System.Windows.Forms.Timer();
	m_timer.Interval = 100;
	m_timer.Tick += 
	    new EventHandler(m_timer_Tick);
	m_timer.Enabled = true;
    }

    /// <summary>
    /// Detaching with fresh delegates works because delegate equality compares target and method.
    /// </summary>
    public void RemoveEvents() {
	m_form.Paint -= 
	    new PaintEventHandler(m_form_Paint);
	m_form.MouseMove -= 
	    new MouseEventHandler(m_form_MouseMove);
	m_form.MouseDown -=
	    new MouseEventHandler(m_form_MouseDown);
	m_form.MouseUp -=
	    new MouseEventHandler(m_form_MouseUp);
	m_form.BackColorChanged -= 
	    new EventHandler(m_form_BackColorChanged);
    }

    /// <summary>
    /// Converts screen coordinates to bitmap coordinates: at zoom 2, client point (301, 150)
    /// becomes (150, 75), truncated.
    /// </summary>
    public Point PointToClient(Point pos) {
	pos       = m_form.PointToClient(pos);
	pos.X     = (int) (pos.X/m_zoom);
	pos.Y     = (int) (pos.Y/m_zoom);
	
	return pos;
    }

    /// <summary>
    /// Creates the control for the enum value and places it under the parent found by name, or
    /// under the root when parent is null. Coordinates are in the unzoomed bitmap space.
    /// </summary>
    public void AddControl(CONTROL_TYPE control,
			   string       name,
			   string       parent,
			   float        left,
			   float        top,
			   float        width,
			   float        height) {
	Control c = null;
	
	if (control == CONTROL_TYPE.LABEL) {
	    c = new Label();
	} else if (control == CONTROL_TYPE.PICTUREBOX) {
	    c = new PictureBox();
	} else if (control == CONTROL_TYPE.TEXTBOX) {
	    c = new TextBox();
	} else if (control == CONTROL_TYPE.TREEVIEW || control == CONTROL_TYPE.LISTBOX) {
	    c = new TreeView();
	} else if (control == CONTROL_TYPE.CONTEXT_MENU) {
	    c = new ContextMenu();
	} else if (control == CONTROL_TYPE.GROUP || control == CONTROL_TYPE.PANEL) {
	    c = new Group();
	} else if (control == CONTROL_TYPE.BUTTON) {
	    c = new Button();
	} else if (control == CONTROL_TYPE.TEXTBUTTON) {
	    c = new TextButton();
	} else if (control == CONTROL_TYPE.OVERLAY) {
	    c = new Overlay();
	}

	c.Name   = name;
	c.Left   = left;
	c.Top    = top;
	c.Width  = width;
	c.Height = height;
	
	Control parentControl = m_root;
	if (parent != null)
	    parentControl = m_root.FindChild(parent);
	parentControl.AddChild(c);
    }

    /// <summary>
    /// Same placement for a control built by the caller; the given name overwrites control.Name.
    /// </summary>
    public void AddControl(string name,
			   string parent,
			   Control control) {
	
	 control.Name = name;
	
	 Control parentControl = m_root;
	 if (parent != null)
	     parentControl = m_root.FindChild(parent);
	 parentControl.AddChild(control);
    }

    /// <summary>
    /// Clears the input control when it is the removed one, so later mouse events do not go to it.
    /// </summary>
    public void RemoveControl(string name) {
	Control c = m_root.FindChild(name);
	m_root.RemoveChild(c);
	if (m_inputControl == c)
	    m_inputControl = null;
    }

    public Control ByName(string name) {
	return m_root.FindChild(name);
    }

    /// <summary>
    /// Virtual so Dialog can turn painting off and leave it to the parent.
    /// </summary>
    public virtual void m_form_Paint(object sender, 
				     PaintEventArgs e) {
	DrawBackBuffer(e.Graphics);
    }

    /// <summary>
    /// Copies the back buffer onto g scaled by the zoom, after recomputing the zoom from the client
    /// area.
    /// </summary>
    public void DrawBackBuffer(Graphics g) {
	int formWidth  = m_form.Width;
	int formHeight = m_form.Height;
	// A zero-size form frees the bitmap; if no render is running, it is rebuilt below at the
	// original size within this same call.
	if (formWidth == 0 || formHeight == 0) {
	    if (m_backBuffer != null)
		m_backBuffer.Dispose();
	    m_backBuffer = null;
	    
	    GC.Collect();
	}

	if (!m_isDrawing) {
	    RectangleF r 
		= Utils.ComputeRenderRect(m_originalWidth, 
					  m_originalHeight,
					  m_form.ClientRectangle.Width,
					  m_form.ClientRectangle.Height);
	    // Zoom follows the height of the rect from Utils.ComputeRenderRect: an original height of
	    // 400 in a rect 800 high gives 2. A zero or negative result keeps the previous zoom.
	    float zoom = r.Height/m_originalHeight;
	    if (zoom > 0) 
		m_zoom = zoom;
	    if (m_backBuffer == null) {
		m_backBuffer = 
		    new Bitmap(m_originalWidth, m_originalHeight, 
			       PixelFormat.Format32bppArgb);
	    }
	    
	    g.InterpolationMode = InterpolationMode.HighQualityBicubic;

	    // The scale makes the original-size bitmap, drawn at the origin, fill the rendered height.
	    g.ScaleTransform(m_zoom, m_zoom); 
	    g.DrawImage(m_backBuffer, 0, 0);
	} else 
	    Console.WriteLine("Not drawing");
    }

    /// <summary>
    /// Shared with Dialog so both render into one bitmap.
    /// </summary>
    public Bitmap BackBuffer {
	get {
	    return m_backBuffer;
	}
    }

    /// <summary>
    /// Virtual so Dialog can leave rendering to the parent.
    /// </summary>
    public virtual void m_timer_Tick(object sender, 
				     EventArgs e) {
	    // Stops the timer for good once the form is gone.
	    if (m_form.IsDisposed) {
		m_timer.Enabled = false;
		return;
	    }

            // Renders only when the form's top-level Form is the active one, so an inactive window
            // keeps showing its last frame.
            bool isActive = (Form.ActiveForm == m_form.FindForm());
   	    if (!m_isDrawing) {
                if (isActive) {
		    m_isDrawing = true;
		    
		    // For example, 2500 ms after construction gives 2.5.
		    m_time = 
			(Environment.TickCount-m_timeStart)/1000.0F;
		    
		    // Renders into whatever bitmap exists now; with none yet, this tick draws nothing and
		    // only refreshes.
		    Bitmap tmpBackBuffer= m_backBuffer;
		    if (tmpBackBuffer != null) {
			Graphics gBackBuffer 
			    = Graphics.FromImage(tmpBackBuffer);
			// Cleared to transparent each frame so nothing from the previous frame remains.
			gBackBuffer.Clear(Color.Transparent);
			gBackBuffer.InterpolationMode
			    = InterpolationMode.Bicubic;
			gBackBuffer.SmoothingMode 
			    = SmoothingMode.HighQuality;
			DrawInterface(gBackBuffer);
			gBackBuffer.Flush();
			gBackBuffer.Dispose();
		    }

		    // Cleared before Refresh, which repaints at once; with the flag still set,
		    // DrawBackBuffer would skip the copy.
		    m_isDrawing = false;
		    m_form.Refresh();
	      }
	    }
    }

    /// <summary>
    /// Draw order sets the layering: PrepareDrawing, then the tree, then the overlay and dialog on
    /// top.
    /// </summary>
    public void DrawInterface(Graphics g) {
	if (PrepareDrawing != null) 
	    PrepareDrawing(this, new EventArgs());
	m_root.Draw(this, g);
	
	if (m_dialog != null) {
	    // The overlay covers the whole form in bitmap units: a form width of 800 at zoom 2 gives
	    // 400.
	    g.FillRectangle(m_overlayBrush,
			    0, 
			    0,
			    m_form.Width/m_zoom,
			    m_form.Height/m_zoom);
	    // The dialog's own Paint never runs, so its zoom, which scales its mouse events, is kept
	    // in step here.
	    m_dialog.m_zoom = m_zoom;
	    m_dialog.DrawInterface(g);
	}
    }

    public System.Windows.Forms.Control Control {
	get {
	    return m_form;
	}
    }

    public Cursor Cursor {
	get {
	    return m_form.Cursor;
	}
	
	set {
	    m_form.Cursor = value;
	}
    }

    private void m_form_MouseMove(object sender, 
				  MouseEventArgs e) {
	    // The parent ignores the mouse while a dialog is set; the dialog's own handlers on the
	    // same form take over.
	    if (m_dialog == null) {
		MouseEventArgs scaledEvent 
		    = new MouseEventArgs(e.Button,
					 e.Clicks,
					 (int) (e.X/m_zoom),
					 (int) (e.Y/m_zoom),
					 e.Delta);
		// Either the holder keeps input and gets the move, or input is cleared and the tree gets a
		// chance to claim it through ConquerInput, as ContextMenu does by setting InputControl.
		if (m_inputControl != null && 
		    !m_inputControl.ReleaseInput(this, scaledEvent)) 
		    m_inputControl.MouseMove(this, scaledEvent);
		else {
		    m_inputControl = null;
		    m_root.ConquerInput(this, scaledEvent);
		}
	    }
    }

    /// <summary>
    /// Virtual so Dialog can add OutsideClicked. Unlike MouseMove, a press never assigns input; it
    /// only reaches a control that already holds it.
    /// </summary>
    public virtual void m_form_MouseDown(object sender, 
					 MouseEventArgs e) {
	    if (m_dialog == null) {
		MouseEventArgs scaledEvent 
		    = new MouseEventArgs(e.Button,
					 e.Clicks,
					 (int) (e.X/m_zoom),
					 (int) (e.Y/m_zoom),
					 e.Delta);
		if (m_inputControl != null &&
		    !m_inputControl.ReleaseInput(this, scaledEvent))
		    m_inputControl.MouseDown(this, scaledEvent);
	    }
    }

    /// <summary>
    /// As in MouseDown, only the current input holder can receive the release.
    /// </summary>
    private void m_form_MouseUp(object sender, 
				MouseEventArgs e) {
	    if (m_dialog == null) {
		MouseEventArgs scaledEvent 
		    = new MouseEventArgs(e.Button,
					 e.Clicks,
					 (int) (e.X/m_zoom),
					 (int) (e.Y/m_zoom),
					 e.Delta);
		if (m_inputControl != null &&
		    !m_inputControl.ReleaseInput(this, scaledEvent))
		    m_inputControl.MouseUp(this, scaledEvent);
	    }
    }

    public float Time {
	get {
	    return m_time;
	}
    }

    /// <summary>
    /// Set by controls that claim the pointer in ConquerInput.
    /// </summary>
    public Control InputControl {
	get {
	    return m_inputControl;
	}
	set {
	    m_inputControl = value;
	}
    }

    public Brush TextBackground {
	get {
	    return m_textBackground;
	}
    }

    public Brush TreeViewBackground {
	get {
	    return m_treeViewBackground;
	}
    }

    public Brush TextBrush {
	get {
	    return m_textBrush;
	}
    }

    public Brush LabelTextBrush {
	get {
	    return m_labelTextBrush;
	}
    }

    public Brush LinkTextBrush {
	get {
	    return m_linkTextBrush;
	}
    }

    public Brush SelectedTextBrush {
	get {
	    return m_selectedTextBrush;
	}
    }

    public Brush SelectedTextBackground {
	get {
	    return m_selectedTextBackground;
	}
    }

    public Pen ControlBorderPen {
	get {
	    return m_controlBorderPen;
	}
    }

    public Pen ScrollbarBorderPen {
	get {
	    return m_scrollbarBorderPen;
	}
    }

    public Brush ScrollbarBackground {
	get {
	    return m_scrollbarBackground;
	}
    }

    /// <summary>
    /// Dark form backgrounds, where R+G+B is under 200 (100+50+30 = 180, for example), get white
    /// label and link text, a light context menu, a black overlay and gold buttons. Otherwise text
    /// is dark, the menu dark, the overlay white and buttons crimson.
    /// </summary>
    private void DetectBackgroundColor() {
	Color col = m_form.BackColor;
	int colorSum = col.R+col.G+col.B;
	if (colorSum < 200) {
	    m_textBackground        
		= new SolidBrush(Color.FromArgb(150, Color.White));
	    m_treeViewBackground        
		= new SolidBrush(Color.FromArgb(150, Color.White));
	    m_textBrush 
		= Brushes.Black;
	    m_labelTextBrush        
		= new SolidBrush(Color.FromArgb(200, Color.White));
	    m_linkTextBrush        
		= new SolidBrush(Color.FromArgb(255, Color.White));
	
	    m_selectedTextBrush     
		= Brushes.White;
	    m_selectedTextBackground 
		= Brushes.DarkBlue;
	    m_controlBorderPen      
		= new Pen(Brushes.LightGray, 1.0F);
	    m_scrollbarBorderPen
		= new Pen(Brushes.DarkGray, 1.0F);
	    m_scrollbarBackground 
		= new SolidBrush(Color.FromArgb(50, Color.Black));

	    m_contextMenuBackground
		= new SolidBrush(Color.FromArgb(200, Color.White));
            m_contextMenuTextBrush	  
		= Brushes.Black;
            m_disabledMenuTextBrush  
		= Brushes.Gray;

	    m_overlayBrush
		= new SolidBrush(Color.FromArgb(50, Color.Black));

	    m_treeViewInactiveDraggedBackground
		= new SolidBrush(Color.FromArgb(50, Color.Black));
	    
	    m_buttonBackColor     = Color.Gray;
	    m_buttonSelectedBrush = Brushes.Gold;
	    m_buttonBackground    = Brushes.Goldenrod;
	    m_buttonForeground    = Brushes.White;

	    m_disabledButtonBackground    = Brushes.LightGray;
	    m_disabledButtonForeground    = Brushes.Gray;
	} else {
	    m_textBackground        
		= new SolidBrush(Color.FromArgb(150, Color.White));
	    m_treeViewBackground        
		= new SolidBrush(Color.FromArgb(150, Color.White));
	    m_textBrush 
		= Brushes.Black;
	    m_labelTextBrush        
		= new SolidBrush(Color.FromArgb(200, Color.Black));
	    m_linkTextBrush        
		= new SolidBrush(Color.FromArgb(200, Color.DarkBlue));
	
	    m_selectedTextBrush     
		= Brushes.White;
	    m_selectedTextBackground 
		= Brushes.DarkBlue;
	    m_controlBorderPen      
		= new Pen(Brushes.LightGray, 1.0F);
	    m_scrollbarBorderPen
		= new Pen(Brushes.DarkGray, 1.0F);
	    m_scrollbarBackground 
		= new SolidBrush(Color.FromArgb(50, Color.Black));

	    m_contextMenuBackground
		= new SolidBrush(Color.FromArgb(200, Color.Black));
            m_contextMenuTextBrush	  
		= Brushes.White;
            m_disabledMenuTextBrush  
		= Brushes.Gray;

	    m_overlayBrush
		= new SolidBrush(Color.FromArgb(100, Color.White));
	    
	    m_treeViewInactiveDraggedBackground
		= new SolidBrush(Color.FromArgb(50, Color.Black));
	
	    m_buttonBackColor     = Color.Black;
	    m_buttonSelectedBrush = Brushes.Pink;
	    m_buttonBackground    = Brushes.Crimson;
	    m_buttonForeground    = Brushes.White;

	    m_disabledButtonBackground    = Brushes.LightGray;
	    m_disabledButtonForeground    = Brushes.Gray;
	}	    
    }

    /// <summary>
    /// Picks the palette again whenever the form's background color changes.
    /// </summary>
    private void m_form_BackColorChanged(object sender, 
					 EventArgs e) {
	DetectBackgroundColor();
    }

    /// <summary>
    /// Set here only by DrawBackBuffer, or for a dialog by its parent's DrawInterface.
    /// </summary>
    public float Zoom {
	get {
	    return m_zoom;
	}
    }

    /// <summary>
    /// While set, this instance's mouse handlers do nothing and DrawInterface draws the dialog on
    /// top; null returns to normal handling.
    /// </summary>
    public Dialog Dialog {
	get {
	    return m_dialog;
	}
	set {
	    m_dialog = value;
	}
    }

    public Brush ContextMenuBackground {
	get {
	    return m_contextMenuBackground;
	}
    }

    public Brush ContextMenuTextBrush {
	get {
	    return m_contextMenuTextBrush;
	}
    }

    public Brush DisabledMenuTextBrush {
	get {
	    return m_disabledMenuTextBrush;
	}
    }

    public Brush TreeViewInactiveDraggedBackground {
	get {
	    return m_treeViewInactiveDraggedBackground;
	}
    }

    /// <summary>
    /// Timer interval in milliseconds, 100 as set in the constructor.
    /// </summary>
    public int DrawInterval {
	get {
	    return m_timer.Interval;
	}
    }

    public Color ButtonBackColor {
	get {
	    return m_buttonBackColor;
	}
    }

    public Brush ButtonSelectedBrush {
	get {
	    return m_buttonSelectedBrush;
	}
    }

    public Brush ButtonBackground {
	get {
	    return m_buttonBackground;
	}
    }

    public Brush ButtonForeground {
	get {
	    return m_buttonForeground;
	}
    }

    public Brush DisabledButtonBackground {
	get {
	    return m_disabledButtonBackground;
	}
    }

    public Brush DisabledButtonForeground {
	get {
	    return m_disabledButtonForeground;
	}
    }

    /// <summary>
    /// Pausing stops the timer, so the bitmap keeps its last frame and Paint keeps showing it.
    /// </summary>
    public bool Paused {
	get {
	    return !m_timer.Enabled;
	}
	set {
	    m_timer.Enabled = !value;
	}
    }

    private void m_form_MouseLeave(object sender,
				   EventArgs e) {
	if (m_dialog == null) {
	    // The leave event carries no coordinates, so the cursor position is read and scaled as in
	    // the other handlers.
	    Point    pos         = m_form.PointToClient(Cursor.Position);
	    MouseEventArgs scaledEvent = 
		new MouseEventArgs(MouseButtons.None,
				   1,
				   (int) (pos.X/m_zoom),
				   (int) (pos.Y/m_zoom),
				   0);
	    // ReleaseInput's result is ignored and m_inputControl stays set; the next MouseMove
	    // decides whether it is cleared.
	    if (m_inputControl != null) 
		m_inputControl.ReleaseInput(this, scaledEvent);
	}
    }
}

}
