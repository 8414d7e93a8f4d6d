/*
 * Handles mouse editing of an ILine in two modes, kept in a ToolModeManager shared by every
 * LineTool. MouseDown snapshots the line and picks an operation from the mode and from what lies
 * under the cursor. While that operation runs, MouseMove changes the line's points live. MouseUp
 * ends the operation and, if either end point moved, reports one undo action through Changed
 * holding the snapshot and a new copy. Outside an operation, MouseMove only tracks the pointer
 * position and sets the cursor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Edits a line. In move mode a drag on an end point moves it (with Shift both ends move
	/// apart around the middle) and a drag on the line moves the line; in draw mode a drag spans a
	/// new line. Each edit is one undo action.
	/// </summary>
	public class LineTool : ITool
	{
		public const string MODE_MOVE = "Move";
		public const string MODE_DRAW = "Draw";

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Static, so the selected mode is shared across all instances.
		/// </summary>
		private static ToolModeManager m_toolModeManager;

		private ILine m_line;
		/// <summary>
		/// Copy of the line taken on mouse down; MouseUp compares it with the current points and
		/// uses it as the undo's old value.
		/// </summary>
		private IVariable m_oldValue;
		private Cursor m_cursor = Cursors.Default;
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// True when the from point is the one being moved; draw mode always drags the to point.
		/// </summary>
		private bool m_dragFrom;
		private string m_caption;
		/// <summary>
		/// Last pointer position; AllowSelection tests it, and the drag operation measures its
		/// steps from it.
		/// </summary>
		private PointF m_lastPos;

		static LineTool()
		{
			string[] modes = new string[] { MODE_MOVE, MODE_DRAW };
			string[] texts = new string[] { MODE_MOVE, MODE_DRAW };
			string[] icons = new string[] { "LineMove.ico", "LineDraw.ico" };
			m_toolModeManager = new ToolModeManager(modes, texts, icons);
		}

		public ILine Line
		{
			get { return m_line; }
			set { m_line = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_line; }
		}

		public bool IsDoingSomething
		{
			get { return m_operation != OPERATION.NONE; }
		}

		public ToolModeManager ToolModeManager
		{
			get { return m_toolModeManager; }
		}

		public string Title
		{
			get { return "Line Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new LineToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			// Selection is left to the manager only when the tool is idle, in move mode, and the
			// last pointer position is over neither end point nor the line itself.
			return m_operation == OPERATION.NONE && m_toolModeManager.SelectedMode == MODE_MOVE && m_line != null
				&& !manager.ControlPointHelper.HitTest(m_lastPos.X, m_lastPos.Y, m_line.FromPoint, false)
				&& !manager.ControlPointHelper.HitTest(m_lastPos.X, m_lastPos.Y, m_line.ToPoint, false)
				&& !new LineHelper(manager).HitTest(m_lastPos.X, m_lastPos.Y, m_line.FromPoint, m_line.ToPoint);
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			if (m_line == null || m_operation != OPERATION.NONE || button != MouseButtons.Left)
				return;
			PointF pos = new PointF(x, y);
			m_lastPos = pos;
			m_oldValue = m_line.Copy();
			if (m_toolModeManager.SelectedMode == MODE_DRAW)
			{
				m_line.FromPoint = pos;
				m_line.ToPoint = pos;
				m_dragFrom = false;
				m_caption = Language.Quarino.DRAW_ELEMENTS;
				m_operation = OPERATION.DRAW;
			}
			else if (manager.ControlPointHelper.HitTest(x, y, m_line.FromPoint, false) || manager.ControlPointHelper.HitTest(x, y, m_line.ToPoint, false))
			{
				// When both end points are under the cursor, the from point wins.
				m_dragFrom = manager.ControlPointHelper.HitTest(x, y, m_line.FromPoint, false);
				bool expand = manager.InputHelper.IsShiftDown;
				m_caption = expand ? Language.Quarino.EXPAND : Language.Quarino.MOVE_POINT;
				m_operation = expand ? OPERATION.EXPAND : OPERATION.MOVE_POINT;
			}
			else if (new LineHelper(manager).HitTest(x, y, m_line.FromPoint, m_line.ToPoint))
			{
				m_caption = Language.Quarino.MOVE_LINE;
				m_operation = OPERATION.DRAG;
			}
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			PointF pos = new PointF(x, y);
			if (m_line == null)
				return;
			switch (m_operation)
			{
				case OPERATION.DRAW:
				case OPERATION.MOVE_POINT:
					if (m_dragFrom)
						m_line.FromPoint = pos;
					else
						m_line.ToPoint = pos;
					break;
				case OPERATION.EXPAND:
					// The other end mirrors the dragged one around the middle of the line.
					PointF from = m_line.FromPoint, to = m_line.ToPoint;
					// Example: from (0,0) and to (10,0), dragging the to point to (12,0) gives a
					// middle of (5,0) and a mirror of (-2,0). The middle is recomputed from the
					// current points on every move, but each move keeps it fixed, so it stays
					// where the drag began.
					PointF middle = new PointF((from.X + to.X) / 2, (from.Y + to.Y) / 2);
					PointF mirror = new PointF(2 * middle.X - pos.X, 2 * middle.Y - pos.Y);
					m_line.FromPoint = m_dragFrom ? pos : mirror;
					m_line.ToPoint = m_dragFrom ? mirror : pos;
					break;
				case OPERATION.DRAG:
					// Moves both ends by the step since the previous move event, keeping the
					// line's length and direction.
					float dx = pos.X - m_lastPos.X, dy = pos.Y - m_lastPos.Y;
					m_line.FromPoint = new PointF(m_line.FromPoint.X + dx, m_line.FromPoint.Y + dy);
					m_line.ToPoint = new PointF(m_line.ToPoint.X + dx, m_line.ToPoint.Y + dy);
					break;
				default:
					// When idle, only the pointer position and the hover cursor change, and no
					// redraw is requested.
					m_lastPos = pos;
					m_cursor = manager.ControlPointHelper.HitTest(x, y, m_line.FromPoint, false) || manager.ControlPointHelper.HitTest(x, y, m_line.ToPoint, false)
						? Cursors.Hand : Cursors.Default;
					return;
			}
			m_lastPos = pos;
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_operation == OPERATION.NONE)
				return;
			m_operation = OPERATION.NONE;
			ILine old = (ILine)m_oldValue;
			// A click without movement produces no undo action.
			if (old.FromPoint == m_line.FromPoint && old.ToPoint == m_line.ToPoint)
				return;
			string caption = m_caption;
			if (m_line.Name != null)
				caption += " '" + m_line.Name + "'";
			UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
			// The undo holds the snapshot and a fresh copy of the line, followed by a graphics
			// refresh.
			undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, m_oldValue, m_line.Copy()));
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		public void Draw(ToolManager manager)
		{
			if (m_line == null)
				return;
			manager.ToolGraphics.DrawLine(new Pen(Color.FromArgb(150, Color.Black), 1), m_line.FromPoint, m_line.ToPoint);
			manager.ControlPointHelper.DrawPoint(m_line.FromPoint.X, m_line.FromPoint.Y, Color.Lime, false, false);
			manager.ControlPointHelper.DrawPoint(m_line.ToPoint.X, m_line.ToPoint.Y, Color.Yellow, false, false);
		}
	}
}
