/*
 * Hosts a tree of self-drawn controls on a WinForms control. Every 100 ms, while the host's form
 * is active, a timer redraws the tree into an off-screen bitmap at the host's original size, and
 * the paint handler scales that bitmap to the current client size. Mouse positions are divided by
 * the zoom factor into original coordinates. They go to the single control holding input, or are
 * offered to the tree through ConquerInput when no control holds it. While a Dialog is set, mouse
 * routing here stops, and the dialog is drawn after the tree over a translucent overlay.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Pririnia
{
	public class Pririnia
	{
		System.Windows.Forms.Control m_form;
        Timer m_timer;
        public enum CONTROL_TYPE { LABEL, TEXTBOX, BUTTON, LISTBOX, TREEVIEW, PICTUREBOX, PANEL, CONTEXT_MENU, GROUP, TEXTBUTTON, OVERLAY };
        object m_dummy = new object();
        /// <summary>
        /// Created by DrawBackBuffer the first time it runs, so the timer renders nothing before
        /// the first paint. Dialog reuses this same bitmap.
        /// </summary>
        protected Bitmap m_backBuffer;
        /// <summary>
        /// True only while the timer is rendering into the back buffer; DrawBackBuffer does not
        /// draw the bitmap to the screen then.
        /// </summary>
        bool m_isDrawing = false;
        Dialog m_dialog = null;

        /// <summary>
        /// The one control that receives mouse events. It is cleared when its ReleaseInput returns
        /// true or when it is removed.
        /// </summary>
        Control m_inputControl = null;

        Brush m_buttonBackground, m_buttonForeground;

		/// <summary>
		/// Ratio of the displayed height to the original height. Every incoming mouse coordinate is
		/// divided by it.
		/// </summary>
		float m_zoom = 1.0f;
		public Pririnia(System.Windows.Forms.Control form) {
			m_form = form;
			m_form.Paint += new PaintEventHandler(m_form_Paint);
			m_form.MouseMove += new MouseEventHandler(m_form_MouseMove);
			m_form.MouseDown += new MouseEventHandler(m_form_MouseDown);
			m_form.MouseUp += new MouseEventHandler(m_form_MouseUp);
			m_form.BackColorChanged += new EventHandler(m_form_BackColorChanged);
            m_form.MouseLeave += new EventHandler(m_form_MouseLeave);

			// The starting size becomes the fixed layout size for the back buffer and all control
			// coordinates.
			m_originalHeight = m_form.Height;
			m_originalWidth = m_form.Width;

            // Brushes and pens must exist before the first frame is drawn.
            DetectBackgroundColor();
            m_timeStart = Environment.TickCount;

            m_timer = new Timer();
            // 100 ms gives about ten frames a second.
            m_timer.Interval = 100;
            m_timer.Tick += new EventHandler(m_timer_Tick);
            m_timer.Enabled = true;
        }

        public void RemoveEvents() {
			m_form.Paint -= new PaintEventHandler(m_form_Paint);
			m_form.MouseMove -= new MouseEventHandler(m_form_MouseMove);
			m_form.MouseDown -= new MouseEventHandler(m_form_MouseDown);
			m_form.MouseUp -= new MouseEventHandler(m_form_MouseUp);
			m_form.BackColorChanged -= new EventHandler(m_form_BackColorChanged);
		}

		/// <summary>
		/// Converts screen coordinates into unzoomed layout coordinates. For example, client point
		/// (300,150) at zoom 1.5 becomes (200,100).
		/// </summary>
		public Point PointToClient(Point pos) {
			pos = m_form.PointToClient(pos);
			pos.X = (int)(pos.X/m_zoom);
			pos.Y = (int)(pos.Y/m_zoom);
			return pos;
		}

		/// <summary>
		/// Maps each enum value to a concrete class, and every defined value has a branch. LISTBOX
		/// builds a TreeView and PANEL builds a Group. A null parent attaches the control to the
		/// root; otherwise the parent is looked up by name anywhere in the tree.
		/// </summary>
		public void AddControl(CONTROL_TYPE control, string name, string parent, float left, float top, float width, float height) {
            Control c = null;
            if(control == CONTROL_TYPE.LABEL) {
                c = new Label();
            }
            else if(control == CONTROL_TYPE.PICTUREBOX) {
                c = new PictureBox();
            }
            else if(control == CONTROL_TYPE.TEXTBOX) {
                c = new TextBox();
            }
            else if(control == CONTROL_TYPE.TREEVIEW || control == CONTROL_TYPE.LISTBOX) {
                c = new TreeView();
            }
            else if(control == CONTROL_TYPE.CONTEXT_MENU) {
                c = new ContextMenu();
            }
            else if(control == CONTROL_TYPE.GROUP || control == CONTROL_TYPE.PANEL) {
                c = new Group();
            }
            else if(control == CONTROL_TYPE.BUTTON) {
                c = new Button();
			}
			else if(control == CONTROL_TYPE.TEXTBUTTON) {
				c = new TextButton();
			}
			else if(control == CONTROL_TYPE.OVERLAY) {
				c = new Overlay();
			}
            c.Name = name;
            c.Left = left;
            c.Top = top;
            c.Width = width;
            c.Height = height;

			Control pc = m_root;
			if(parent != null) {
				pc = m_root.FindChild(parent);
			}
			pc.AddChild(c);
		}

        /// <summary>
        /// Overload for a control that is already built; it sets only the name and keeps the
        /// control's own position and size.
        /// </summary>
        public void AddControl(string name, string parent, Control control)
        {
            control.Name = name;

            Control pc = m_root;
            if (parent != null)
            {
                pc = m_root.FindChild(parent);
            }
            pc.AddChild(control);
        }

		/// <summary>
		/// Clears the input holder if it was the removed control, so later mouse events don't go to
		/// a control that is no longer in the tree.
		/// </summary>
		public void RemoveControl(string name) {
			Control c = m_root.FindChild(name);
			m_root.RemoveChild(c);
			if(m_inputControl == c) {
				m_inputControl = null;
			}
		}

		public Control ByName(string name) {
			return m_root.FindChild(name);
		}

        /// <summary>
        /// Raised at the start of every DrawInterface, before the tree is drawn, so handlers can
        /// update controls for that frame.
        /// </summary>
        public event EventHandler PrepareDrawing;

        public virtual void m_form_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            DrawBackBuffer(e.Graphics);
        }

        /// <summary>
        /// Computes the zoom from the fitted render rectangle: with an original height of 600 and a
        /// rectangle 900 high, zoom becomes 1.5. A result of zero or less keeps the old zoom. The
        /// bitmap is then scaled with nearest-neighbour sampling.
        /// </summary>
        public void DrawBackBuffer(Graphics g)
        {
            // A zero-size host, such as a minimized window, drops the bitmap; the code below
            // rebuilds it at the original size.
            if (m_form.Width == 0 || m_form.Height == 0)
            {
                m_backBuffer.Dispose();
                m_backBuffer = null;
                GC.Collect();
            }

            // Only draws the bitmap to the screen when the timer is not part-way through rendering
            // into it.
            if (!m_isDrawing)
            {
                RectangleF renderRect = IxlaNex.Utils.ComputeRenderRect(m_originalWidth, m_originalHeight, m_form.ClientRectangle.Width, m_form.ClientRectangle.Height);
                float newZoom = (float)renderRect.Height / m_originalHeight;
                if (newZoom > 0)
                {
                    m_zoom = newZoom;
                }
                if (m_backBuffer == null)
                {
                    if (m_backBuffer != null)
                    {
                        m_backBuffer.Dispose();
                    }
                    m_backBuffer = new Bitmap(m_originalWidth, m_originalHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                }

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.ScaleTransform(m_zoom, m_zoom);
                g.DrawImage(m_backBuffer, 0, 0);
            }
            else
            {
                Console.WriteLine("Not drawing");
            }
        }

        public Bitmap BackBuffer { get { return m_backBuffer; } }

        /// <summary>
        /// Stops the timer for good once the host is disposed. Frames are rendered only while the
        /// host's form is the active form, so an inactive window keeps showing its last frame. Time
        /// is seconds since construction: 2500 ms gives 2.5.
        /// </summary>
        public virtual void m_timer_Tick(object sender, EventArgs e)
        {
            if (m_form.IsDisposed)
            {
                m_timer.Enabled = false;
                return;
            }
            bool formIsActive = (Form.ActiveForm == m_form.FindForm());
            if (!m_isDrawing)
            {
                if (formIsActive)
                {
                    m_isDrawing = true;

                    m_time = (float)((Environment.TickCount - m_timeStart) / 1000.0f);

                    Bitmap backBuffer = m_backBuffer;
                    if (backBuffer != null)
                    {
                        Graphics g = Graphics.FromImage(backBuffer);
                        // Cleared to transparent so every frame is redrawn from nothing.
                        g.Clear(Color.Transparent);
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                        DrawInterface(g);

                        g.Flush();
                        g.Dispose();
                    }

                    m_isDrawing = false;
                    // Refresh triggers the paint handler, which scales the new frame onto the
                    // screen.
                    m_form.Refresh();
                }
            }
        }

        /// <summary>
        /// Draw order is the PrepareDrawing event, then the tree, then, if a dialog is open, a
        /// translucent overlay and the dialog itself. The overlay covers the host size divided by
        /// zoom, which is the layout coordinate space. The dialog is given this zoom because its
        /// controls scale their measurements by Zoom.
        /// </summary>
        public void DrawInterface(Graphics g)
        {
            if (PrepareDrawing != null)
            {
                PrepareDrawing(this, new EventArgs());
            }
            m_root.Draw(this, g);
            if (m_dialog != null)
            {
                g.FillRectangle(m_overlayBrush, 0, 0, m_form.Width/m_zoom, m_form.Height/m_zoom);
                m_dialog.m_zoom = m_zoom;
                m_dialog.DrawInterface(g);
            }
        }

        public System.Windows.Forms.Control Control { get { return m_form; } }

        public Cursor Cursor { get { return m_form.Cursor; } set { m_form.Cursor = value; } }


		/// <summary>
		/// If the input holder releases, input is cleared and the move is offered to the whole tree
		/// in the same event. Otherwise the holder gets the move and nothing else does. With no
		/// holder, ConquerInput on the root lets a control claim input, as ContextMenu does.
		/// </summary>
		private void m_form_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (m_dialog == null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)(e.X/m_zoom), (int)(e.Y/m_zoom), e.Delta);
                if (m_inputControl != null && m_inputControl.ReleaseInput(this, me))
                {
                    m_inputControl = null;
                }
                else if (m_inputControl != null)
                {
                    m_inputControl.MouseMove(this, me);
                    return;
                }

                m_root.ConquerInput(this, me);
            }
        }

        /// <summary>
        /// Forwards a press only to a holder that keeps input at this point. No ConquerInput
        /// happens here, so a control must already have gained input through a mouse move.
        /// </summary>
        public virtual void m_form_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (m_dialog == null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)(e.X / m_zoom), (int)(e.Y / m_zoom), e.Delta);
                if (m_inputControl != null && !m_inputControl.ReleaseInput(this, me))
                {
                    m_inputControl.MouseDown(this, me);
                }
            }
		}

		/// <summary>
		/// Same rule as for mouse-down: only a holder that keeps input at the release point
		/// receives it.
		/// </summary>
		private void m_form_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (m_dialog == null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, (int)(e.X / m_zoom), (int)(e.Y / m_zoom), e.Delta);
                if (m_inputControl != null && !m_inputControl.ReleaseInput(this, me))
                {
                    m_inputControl.MouseUp(this, me);
                }
            }
		}

		/// <summary>
		/// Seconds since construction, updated only on ticks that render a frame.
		/// </summary>
		public float Time {
            get { return m_time; }
		}

        public Control InputControl { get { return m_inputControl; } set { m_inputControl = value; } }

		/// <summary>
		/// Starting values; the constructor replaces them through DetectBackgroundColor.
		/// </summary>
		private Brush m_textBackground = new SolidBrush(Color.FromArgb(150, Color.White));
		private Brush m_treeViewBackground = new SolidBrush(Color.FromArgb(150, Color.White));

		private Brush m_textBrush = Brushes.Black;
		private Brush m_labelTextBrush = new SolidBrush(Color.FromArgb(200, Color.Black));
		private Brush m_linkTextBrush = new SolidBrush(Color.FromArgb(200, Color.DarkBlue));
		private Brush m_selectedTextBrush = Brushes.White;
		private Brush m_selectedTextBackground = Brushes.DarkBlue;
		
		private Pen m_controlBorderPen = new Pen(Brushes.LightGray, 1);

		private Pen m_scrollbarBorderPen = new Pen(Brushes.DarkGray, 1);

		private Brush m_scrollbarBackground = new SolidBrush(Color.FromArgb(50, Color.Black));

		public Brush TextBackground { get { return m_textBackground; } }
		public Brush TreeViewBackground { get { return m_treeViewBackground; } }
		public Brush TextBrush { get { return m_textBrush; } }
		public Brush LabelTextBrush { get { return m_labelTextBrush; } }
		public Brush LinkTextBrush { get { return m_linkTextBrush; } }
		public Brush SelectedTextBrush { get { return m_selectedTextBrush; } }
		public Brush SelectedTextBackground { get { return m_selectedTextBackground; } }
		public Pen ControlBorderPen { get { return m_controlBorderPen; } }
		public Pen ScrollbarBorderPen { get { return m_scrollbarBorderPen; } }
		public Brush ScrollbarBackground { get { return m_scrollbarBackground; } }

		Hashtable m_controls = new Hashtable();
		/// <summary>
		/// Root of the control tree. Controls added with a null parent attach here, and all name
		/// lookups search from here.
		/// </summary>
		Control m_root = new Control();

        /// <summary>
        /// Sums the R, G and B channels (range 0 to 765). Below 200 counts as a dark background:
        /// for example, (50,60,70) sums to 180. That case uses white label and link text, a light
        /// menu with black text and a dark overlay. Any other background gets dark label text, a
        /// black menu with white text and a light overlay.
        /// </summary>
        private void DetectBackgroundColor()
        {
            Color backColor = m_form.BackColor;
            int intensity = backColor.R + backColor.G + backColor.B; 
            
            if (intensity < 200)
            {
                m_textBackground = new SolidBrush(Color.FromArgb(150, Color.White));
                m_treeViewBackground = new SolidBrush(Color.FromArgb(150, Color.White));

                m_textBrush = Brushes.Black;
                m_labelTextBrush = new SolidBrush(Color.FromArgb(200, Color.White));
                m_linkTextBrush = new SolidBrush(Color.FromArgb(255, Color.White));
                m_selectedTextBrush = Brushes.White;
                m_selectedTextBackground = Brushes.DarkBlue;

                m_controlBorderPen = new Pen(Brushes.LightGray, 1);

                m_scrollbarBorderPen = new Pen(Brushes.DarkGray, 1);

                m_scrollbarBackground = new SolidBrush(Color.FromArgb(50, Color.Black));

                m_contextMenuBackground = new SolidBrush(Color.FromArgb(200, Color.White));

                m_contextMenuTextBrush = Brushes.Black;
                m_disabledMenuTextBrush = Brushes.Gray;

                m_overlayBrush = new SolidBrush(Color.FromArgb(50, Color.Black));
                m_treeViewInactiveDraggedBackground = new SolidBrush(Color.FromArgb(50, Color.Black));

                m_buttonBackColor = Color.Gray;
                m_buttonSelectedBrush = Brushes.Gold;
				m_buttonBackground = Brushes.Goldenrod;
				m_buttonForeground = Brushes.White;

                m_disabledButtonBackground = Brushes.LightGray;
                m_disabledButtonForeground = Brushes.Gray;
            }
            else
            {
                m_textBackground = new SolidBrush(Color.FromArgb(150, Color.White));
                m_treeViewBackground = new SolidBrush(Color.FromArgb(150, Color.White));

                m_textBrush = Brushes.Black;
                m_labelTextBrush = new SolidBrush(Color.FromArgb(200, Color.Black));
                m_linkTextBrush = new SolidBrush(Color.FromArgb(200, Color.DarkBlue));
                m_selectedTextBrush = Brushes.White;
                m_selectedTextBackground = Brushes.DarkBlue;

                m_controlBorderPen = new Pen(Brushes.LightGray, 1);

                m_scrollbarBorderPen = new Pen(Brushes.DarkGray, 1);

                m_scrollbarBackground = new SolidBrush(Color.FromArgb(50, Color.Black));

                m_contextMenuBackground = new SolidBrush(Color.FromArgb(200, Color.Black));

                m_contextMenuTextBrush = Brushes.White;
                m_disabledMenuTextBrush = Brushes.Gray;

                m_overlayBrush = new SolidBrush(Color.FromArgb(100, Color.White));
                m_treeViewInactiveDraggedBackground = new SolidBrush(Color.FromArgb(50, Color.Black));

                m_buttonBackColor = Color.Black;
				m_buttonSelectedBrush = Brushes.Pink;
				m_buttonBackground = Brushes.Crimson;
				m_buttonForeground = Brushes.White;

                m_disabledButtonBackground = Brushes.LightGray;
                m_disabledButtonForeground = Brushes.Gray;

            }
		}

        private void m_form_BackColorChanged(object sender, EventArgs e)
        {
            DetectBackgroundColor();
		}

		public float Zoom { get { return m_zoom; }}

        /// <summary>
        /// Setting a dialog stops mouse routing here and draws the dialog on top of the tree;
        /// setting null restores normal handling.
        /// </summary>
        public Dialog Dialog { get { return m_dialog;  } set { m_dialog = value;  } }

        private Brush m_contextMenuBackground;
        public Brush ContextMenuBackground { get { return m_contextMenuBackground; } }

        private Brush m_contextMenuTextBrush;
        public Brush ContextMenuTextBrush { get { return m_contextMenuTextBrush; } }

        Brush m_disabledMenuTextBrush;
        public Brush DisabledMenuTextBrush { get { return m_disabledMenuTextBrush; } }
        
        Brush m_overlayBrush;
        Brush m_treeViewInactiveDraggedBackground;

        public Brush TreeViewInactiveDraggedBackground { get { return m_treeViewInactiveDraggedBackground; } }
        /// <summary>
        /// The timer interval, 100 ms unless it is changed elsewhere.
        /// </summary>
        public int DrawInterval { get { return m_timer.Interval; } }

        Color m_buttonBackColor;
        Brush m_buttonSelectedBrush;
        Brush m_disabledButtonBackground, m_disabledButtonForeground;

        public Color ButtonBackColor { get { return m_buttonBackColor; } }
        public Brush ButtonSelectedBrush { get { return m_buttonSelectedBrush; } }
		public Brush ButtonBackground { get { return m_buttonBackground; } }
		public Brush ButtonForeground { get { return m_buttonForeground; } }
        public Brush DisabledButtonBackground { get { return m_disabledButtonBackground; } }
        public Brush DisabledButtonForeground { get { return m_disabledButtonForeground; } }

        /// <summary>
        /// Layout size captured in the constructor; it stays fixed while the window is resized.
        /// </summary>
        int m_originalHeight = 0;
        int m_originalWidth = 0;

        float m_time = 0;
        long m_timeStart;
        /// <summary>
        /// Switches the render timer; while paused, paint keeps showing the last rendered frame.
        /// </summary>
        public bool Paused {
            get { return !m_timer.Enabled; }
            set { m_timer.Enabled = !value; }  
        }
        /// <summary>
        /// Tells the input holder the pointer left, using the current cursor position with no
        /// buttons pressed. The ReleaseInput result is ignored here, so InputControl is not
        /// cleared.
        /// </summary>
        private void m_form_MouseLeave(object sender, EventArgs e)
        {
            if (m_dialog == null)
            {
                Point p = m_form.PointToClient(Cursor.Position);
                MouseEventArgs me = new MouseEventArgs(0, 1, (int)(p.X / m_zoom), (int)(p.Y/m_zoom), 0);
                if (m_inputControl != null)
                {
                    m_inputControl.ReleaseInput(this, me);
                }
            }
        }
    }
}
