using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Runs the active ITool on a render control: maps the control's mouse and key events into
	/// document coordinates, hands them to the tool, draws the tool and its mode buttons, and
	/// passes the tool's undo actions and redraw requests on to the app.
	/// Control space is the control's pixels; the work area is the rectangle of the control that
	/// shows the drawing, WorkAreaSize its size in drawing units, and Matrix maps the document
	/// into those units.
	/// </summary>
	public class ToolManager
	{
		/// <summary>
		/// Raised before a mouse down reaches the tool; Cancel keeps it from the tool.
		/// </summary>
		public class BeforeMouseDownEventArgs : CancelEventArgs
		{
		}

		public delegate void BeforeMouseDownEventHandler(object sender, BeforeMouseDownEventArgs e);

		private IBaseApp m_app;
		private bool m_isStickman;
		private bool m_handleKeys;
		private Control m_control;
		private ITool m_tool;
		private Matrix m_matrix = new Matrix();
		private RectangleF m_workArea = RectangleF.Empty;
		private SizeF m_workAreaSize = SizeF.Empty;
		private Viewport m_viewport;
		private ToolGraphics m_toolGraphics;
		private bool m_handleSelection = false;

		private InputHelper m_inputHelper = new InputHelper();
		private TranslateHelper m_translateHelper = new TranslateHelper();
		private RotateHelper m_rotateHelper = new RotateHelper();
		private ScaleHelper m_scaleHelper = new ScaleHelper();
		private RectangleHelper m_rectangleHelper;
		private ControlPointHelper m_controlPointHelper;

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;
		public event EventHandler SelectElement;
		public event BeforeMouseDownEventHandler BeforeMouseDown;

		public ToolManager(IBaseApp app, bool isStickman) : this(app, isStickman, true)
		{
		}

		/// <summary>
		/// isStickman: the app is an IStickman, whose render size gives the viewport.
		/// handleKeys: the manager reads the keys from the control itself; when false the app
		/// does not route keys to the tool.
		/// </summary>
		public ToolManager(IBaseApp app, bool isStickman, bool handleKeys)
		{
			m_app = app;
			m_isStickman = isStickman;
			m_handleKeys = handleKeys;
			m_rectangleHelper = new RectangleHelper(this);
			m_controlPointHelper = new ControlPointHelper(this);
		}

		#region Properties

		public IBaseApp App
		{
			get { return m_app; }
		}

		/// <summary>
		/// The render control whose events drive the tools. Setting it moves the event handlers
		/// from the old control to the new one.
		/// </summary>
		public Control Control
		{
			get { return m_control; }
			set
			{
				if (m_control != null)
				{
					m_control.MouseDown -= new MouseEventHandler(control_MouseDown);
					m_control.MouseMove -= new MouseEventHandler(control_MouseMove);
					m_control.MouseUp -= new MouseEventHandler(control_MouseUp);
					m_control.KeyDown -= new KeyEventHandler(control_KeyDown);
					m_control.KeyUp -= new KeyEventHandler(control_KeyUp);
				}
				m_control = value;
				if (m_control != null)
				{
					m_control.MouseDown += new MouseEventHandler(control_MouseDown);
					m_control.MouseMove += new MouseEventHandler(control_MouseMove);
					m_control.MouseUp += new MouseEventHandler(control_MouseUp);
					if (m_handleKeys)
					{
						m_control.KeyDown += new KeyEventHandler(control_KeyDown);
						m_control.KeyUp += new KeyEventHandler(control_KeyUp);
					}
				}
			}
		}

		public ITool Tool
		{
			get { return m_tool; }
		}

		public object Manipulated
		{
			get { return m_tool == null ? null : m_tool.Manipulated; }
		}

		public bool IsDoingSomething
		{
			get { return m_tool != null && m_tool.IsDoingSomething; }
		}

		/// <summary>
		/// When set, a mouse down that the tool allows raises SelectElement before the tool gets it.
		/// </summary>
		public bool HandleSelection
		{
			get { return m_handleSelection; }
			set { m_handleSelection = value; }
		}

		/// <summary>
		/// Maps document coordinates into work area units.
		/// </summary>
		public Matrix Matrix
		{
			get { return m_matrix; }
			set { m_matrix = value == null ? new Matrix() : value; }
		}

		/// <summary>
		/// The part of the control that shows the work area, in control pixels; empty means the
		/// whole control.
		/// </summary>
		public RectangleF WorkArea
		{
			get
			{
				if (m_workArea.IsEmpty && m_control != null)
					return new RectangleF(0, 0, m_control.Width, m_control.Height);
				return m_workArea;
			}
			set { m_workArea = value; }
		}

		/// <summary>
		/// The size of the work area in drawing units (720 x 576 for the standard size); empty
		/// means the size of WorkArea.
		/// </summary>
		public SizeF WorkAreaSize
		{
			get
			{
				if (m_workAreaSize.IsEmpty)
					return WorkArea.Size;
				return m_workAreaSize;
			}
			set { m_workAreaSize = value; }
		}

		/// <summary>
		/// The viewport of the render control; without one set it is made from the app's render
		/// size (Stickman) or from the control.
		/// </summary>
		public Viewport Viewport
		{
			get
			{
				if (m_viewport == null)
				{
					if (m_isStickman && m_app is IStickman)
						return new Viewport((IStickman)m_app);
					if (m_control != null)
						return new Viewport(m_control);
				}
				return m_viewport;
			}
			set { m_viewport = value; }
		}

		/// <summary>
		/// The graphics of the last Draw call, drawing through Matrix.
		/// </summary>
		public ToolGraphics ToolGraphics
		{
			get { return m_toolGraphics; }
		}

		public InputHelper InputHelper
		{
			get { return m_inputHelper; }
		}

		public TranslateHelper TranslateHelper
		{
			get { return m_translateHelper; }
		}

		public RotateHelper RotateHelper
		{
			get { return m_rotateHelper; }
		}

		public ScaleHelper ScaleHelper
		{
			get { return m_scaleHelper; }
		}

		public RectangleHelper RectangleHelper
		{
			get { return m_rectangleHelper; }
		}

		public ControlPointHelper ControlPointHelper
		{
			get { return m_controlPointHelper; }
		}

		#endregion

		#region Tools

		/// <summary>
		/// Ends the current tool and makes tool the active one; null leaves no tool active.
		/// </summary>
		public void StartTool(ITool tool)
		{
			EndTool();
			if (tool == null)
				return;
			m_tool = tool;
			m_tool.Changed += new ChangedEventHandler(tool_Changed);
			m_tool.RequestDrawing += new RequestDrawingEventHandler(tool_RequestDrawing);
			if (m_control != null && m_tool.Cursor != null)
				m_control.Cursor = m_tool.Cursor;
			OnRequestDrawing();
		}

		/// <summary>
		/// Finishes a drag still in progress, so its undo step is kept, and leaves no tool active.
		/// </summary>
		public void EndTool()
		{
			if (m_tool == null)
				return;
			ITool tool = m_tool;
			if (tool.IsDoingSomething)
				tool.MouseUp(this, MouseButtons.Left);
			tool.Changed -= new ChangedEventHandler(tool_Changed);
			tool.RequestDrawing -= new RequestDrawingEventHandler(tool_RequestDrawing);
			m_tool = null;
			if (m_control != null)
				m_control.Cursor = Cursors.Default;
			OnRequestDrawing();
		}

		/// <summary>
		/// Forgets a held Ctrl key whose release a menu shortcut has swallowed.
		/// </summary>
		public void ReleaseAllControlKeys()
		{
			if (m_inputHelper.IsKeyDown(Keys.ControlKey))
			{
				m_inputHelper.KeyUp(Keys.ControlKey);
				if (m_tool != null)
					m_tool.KeyUp(this, Keys.ControlKey);
			}
		}

		/// <summary>
		/// Draws the tool and its mode buttons on graphics, through Matrix.
		/// </summary>
		public void Draw(IGraphics graphics)
		{
			m_toolGraphics = new ToolGraphics(graphics, m_matrix);
			if (m_tool == null)
				return;
			m_tool.Draw(this);
			if (m_tool != null && m_tool.ToolModeManager != null && m_control != null)
				m_tool.ToolModeManager.Draw(this);
		}

		#endregion

		#region Coordinates

		/// <summary>
		/// Maps document coordinates into work area units.
		/// </summary>
		public PointF Transform(PointF p)
		{
			PointF[] ps = new PointF[] { p };
			m_matrix.TransformPoints(ps);
			return ps[0];
		}

		/// <summary>
		/// Work area units per control pixel, along x and y.
		/// </summary>
		private SizeF WorkAreaScale()
		{
			RectangleF area = WorkArea;
			SizeF size = WorkAreaSize;
			float sx = area.Width == 0 ? 1 : size.Width / area.Width;
			float sy = area.Height == 0 ? 1 : size.Height / area.Height;
			return new SizeF(sx, sy);
		}

		/// <summary>
		/// Maps control pixels into work area units (the standard space with its centre at
		/// 360, 288 for the standard size).
		/// </summary>
		public PointF PointToStandardCenterFromControl(PointF p)
		{
			RectangleF area = WorkArea;
			SizeF scale = WorkAreaScale();
			return new PointF((p.X - area.X) * scale.Width, (p.Y - area.Y) * scale.Height);
		}

		/// <summary>
		/// Maps control pixels into document coordinates.
		/// </summary>
		public PointF PointToDrawingFromControl(PointF p)
		{
			PointF[] ps = new PointF[] { PointToStandardCenterFromControl(p) };
			Matrix inverse = m_matrix.Clone();
			if (inverse.IsInvertible)
			{
				inverse.Invert();
				inverse.TransformPoints(ps);
			}
			return ps[0];
		}

		/// <summary>
		/// Maps document coordinates into control pixels.
		/// </summary>
		public PointF PointToControl(PointF p)
		{
			PointF w = Transform(p);
			RectangleF area = WorkArea;
			SizeF scale = WorkAreaScale();
			return new PointF(w.X / scale.Width + area.X, w.Y / scale.Height + area.Y);
		}

		#endregion

		#region Events

		private void OnRequestDrawing()
		{
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		private void tool_Changed(object sender, UndoActionEventArgs evt)
		{
			if (Changed != null)
				Changed(this, evt);
		}

		private void tool_RequestDrawing(object sender, EventArgs evt)
		{
			OnRequestDrawing();
		}

		/// <summary>
		/// Order: the app may cancel in BeforeMouseDown, then a click on a mode button changes the
		/// tool's mode, then an allowed click raises SelectElement, and last the tool (which the
		/// selection may have replaced) gets the mouse down.
		/// </summary>
		private void MouseDown(PointF controlPoint, MouseButtons button)
		{
			m_inputHelper.MouseDown(button);
			PointF p = PointToDrawingFromControl(controlPoint);
			if (BeforeMouseDown != null)
			{
				BeforeMouseDownEventArgs args = new BeforeMouseDownEventArgs();
				BeforeMouseDown(this, args);
				if (args.Cancel)
					return;
			}

			if (m_tool != null && m_tool.ToolModeManager != null && !m_tool.IsDoingSomething
				&& m_control != null && m_tool.ToolModeManager.ChangeMode(this, m_tool))
			{
				OnRequestDrawing();
				return;
			}

			if (m_handleSelection && (m_tool == null || m_tool.AllowSelection(this)))
			{
				if (SelectElement != null)
					SelectElement(this, new EventArgs());
			}

			if (m_tool != null)
			{
				m_tool.MouseDown(this, p.X, p.Y, button);
				if (m_control != null && m_tool != null && m_tool.Cursor != null)
					m_control.Cursor = m_tool.Cursor;
			}
			OnRequestDrawing();
		}

		private void MouseMove(PointF controlPoint)
		{
			if (m_tool == null)
				return;
			bool wasDoing = m_tool.IsDoingSomething;
			PointF p = PointToDrawingFromControl(controlPoint);
			m_tool.MouseMove(this, p.X, p.Y);
			if (m_tool == null)
				return;
			if (m_control != null && m_tool.Cursor != null)
				m_control.Cursor = m_tool.Cursor;
			// Redraw while something moves, and for the mode buttons' hover text.
			if (wasDoing || m_tool.IsDoingSomething || m_tool.ToolModeManager != null)
				OnRequestDrawing();
		}

		private void MouseUp(MouseButtons button)
		{
			m_inputHelper.MouseUp(button);
			if (m_tool == null)
				return;
			m_tool.MouseUp(this, button);
			OnRequestDrawing();
		}

		private void KeyDown(Keys key)
		{
			m_inputHelper.KeyDown(key);
			if (m_tool != null)
			{
				m_tool.KeyDown(this, key);
				OnRequestDrawing();
			}
		}

		private void KeyUp(Keys key)
		{
			m_inputHelper.KeyUp(key);
			if (m_tool != null)
			{
				m_tool.KeyUp(this, key);
				OnRequestDrawing();
			}
		}

		private void control_MouseDown(object sender, MouseEventArgs e)
		{
			MouseDown(new PointF(e.X, e.Y), e.Button);
		}

		private void control_MouseMove(object sender, MouseEventArgs e)
		{
			MouseMove(new PointF(e.X, e.Y));
		}

		private void control_MouseUp(object sender, MouseEventArgs e)
		{
			MouseUp(e.Button);
		}

		private void control_KeyDown(object sender, KeyEventArgs e)
		{
			KeyDown(e.KeyCode);
		}

		private void control_KeyUp(object sender, KeyEventArgs e)
		{
			KeyUp(e.KeyCode);
		}

		#endregion
	}
}
