/*
 * Moves, rotates and zooms a camera matrix with the mouse. MouseDown saves a copy of the camera
 * and picks one operation from Shift and the buttons. MouseMove applies it to the live camera and
 * asks for a redraw. MouseUp, or the next MouseDown, ends it through EndCurrent, which raises
 * Changed with an undo action only when the camera differs from the copy. Draw marks the camera
 * offset with a cross.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Moves the camera with a left drag, rotates it with a right drag and zooms it with Shift and
	/// a left drag or with both buttons. The camera lives in work area units (the standard
	/// 720 x 576 space), so the mouse is taken there through the manager's matrix. Each drag is one
	/// undo action.
	/// </summary>
	public class CameraTool : ITool
	{
		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		private MatrixElement m_camera;
		/// <summary>
		/// This copy from the drag start is the undo value and the base for zooming.
		/// </summary>
		private MatrixElement m_oldValue;
		private Cursor m_cursor = Cursors.SizeAll;
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// Dragging moves by the change since the last move, so this is updated on every move.
		/// </summary>
		private PointF m_lastPos;
		private float m_startDistance;

		public CameraTool(MatrixElement camera)
		{
			m_camera = camera;
		}

		public MatrixElement Camera
		{
			get { return m_camera; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_camera; }
		}

		public bool IsDoingSomething
		{
			get { return m_operation != OPERATION.NONE; }
		}

		public ToolModeManager ToolModeManager
		{
			get { return null; }
		}

		public string Title
		{
			get { return "Camera Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new CameraToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		private static float Distance(PointF a, PointF b)
		{
			return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// A drag that got no MouseUp is finished first. Pressing a second button during a left
			// drag commits the move, then starts a zoom.
			EndCurrent(manager);
			PointF pos = manager.Transform(new PointF(x, y));
			m_oldValue = (MatrixElement)m_camera.Copy();
			m_lastPos = pos;
			// Zoom is tested before the buttons, so Shift with the right button also zooms.
			bool zoom = manager.InputHelper.IsShiftDown
				|| (manager.InputHelper.IsLeftMouseDown && manager.InputHelper.IsRightMouseDown);
			if (zoom)
			{
				m_startDistance = Distance(pos, m_camera.Offset);
				// With the mouse exactly on the offset the start distance is 0, and MouseMove
				// would divide by it, so no operation starts.
				m_operation = m_startDistance > 0 ? OPERATION.EXPAND : OPERATION.NONE;
				m_cursor = Cursors.SizeWE;
			}
			else if (button == MouseButtons.Left)
			{
				m_operation = OPERATION.DRAG;
				m_cursor = Cursors.SizeAll;
			}
			else if (button == MouseButtons.Right)
			{
				// The offset is the pivot. On each move, the angle that Step2_MoveTo returns is
				// added to Rotate.
				manager.RotateHelper.Step1_SetMouseDown(pos, m_camera.Offset);
				m_operation = OPERATION.ROTATE;
				m_cursor = Cursors.PanNE;
			}
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			if (m_operation == OPERATION.NONE)
				return;
			PointF pos = manager.Transform(new PointF(x, y));
			switch (m_operation)
			{
				case OPERATION.DRAG:
					// Example: last point (100,100), new point (103,98), so the offset shifts by
					// (+3,-2).
					m_camera.Offset = new PointF(m_camera.Offset.X + pos.X - m_lastPos.X, m_camera.Offset.Y + pos.Y - m_lastPos.Y);
					break;
				case OPERATION.ROTATE:
					m_camera.Rotate += manager.RotateHelper.Step2_MoveTo(pos);
					break;
				case OPERATION.EXPAND:
					float distance = Distance(pos, m_camera.Offset);
					if (distance > 0)
					{
						// The factor is taken against the start distance and applied to the start
						// scale, so it does not build up. From 50 to 100 units doubles the scale,
						// and going back to 50 restores it. A distance of 0 is skipped so the
						// scale never becomes 0.
						float factor = distance / m_startDistance;
						m_camera.Scale = new PointF(m_oldValue.Scale.X * factor, m_oldValue.Scale.Y * factor);
					}
					break;
			}
			m_lastPos = pos;
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			EndCurrent(manager);
			m_cursor = Cursors.SizeAll;
		}

		/// <summary>
		/// Turns the drag into one undo action when the camera changed, and leaves the tool idle.
		/// </summary>
		private void EndCurrent(ToolManager manager)
		{
			// No operation is running, so there is nothing to commit.
			if (m_operation == OPERATION.NONE)
				return;
			string caption = Language.Quarino.MOVE_CAMERA;
			if (m_operation == OPERATION.ROTATE)
				caption = Language.Quarino.ROTATE_CAMERA;
			else if (m_operation == OPERATION.EXPAND)
				caption = Language.Quarino.ZOOM_CAMERA;
			// The tool is reset before the change test, so it goes idle even when nothing changed.
			m_operation = OPERATION.NONE;
			// A click without movement leaves the camera equal to the copy and adds no undo step.
			if (!MatrixTool.HasChanged(m_oldValue, m_camera))
				return;
			UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
			undo.AddSubUndo(new ChangeCameraSubUndo(manager.App, m_oldValue, m_camera));
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		/// <summary>
		/// Draws a cross at the camera's centre.
		/// </summary>
		public void Draw(ToolManager manager)
		{
			ToolGraphics g = manager.ToolGraphics;
			// The tool transform is saved and set to identity for the cross, then restored, so
			// later tool drawing keeps its transform.
			Matrix old = g.GetTransform(this);
			g.SetTransform(this, new Matrix());
			PointF c = m_camera.Offset;
			Pen pen = new Pen(Color.FromArgb(150, Color.Blue), 2);
			g.DrawLine(pen, c.X - 10, c.Y, c.X + 10, c.Y);
			g.DrawLine(pen, c.X, c.Y - 10, c.X, c.Y + 10);
			g.SetTransform(this, old);
		}
	}
}
