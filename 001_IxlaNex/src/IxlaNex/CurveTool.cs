/*
 * Mouse-driven editor for the points of an ICurve. MouseDown chooses the action from the mode held
 * in the static ToolModeManager, shared by every CurveTool, and from Shift and the button. Start
 * snapshots the curve for undo; MouseMove then keeps replacing the point collection with changed
 * copies while an operation runs, and MouseUp ends it, recording an undo only if the points
 * changed. Deleting, turning the order and changing the colour finish inside MouseDown through
 * RaiseChanged. Changed carries the undo action, RequestDrawing asks the host to repaint, and Draw
 * paints the handles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Edits the points of a curve, polygon or stroke. Modes: move a point (or all points from the
	/// centre; Shift and a click turns the point order), add a point at the end, add a point
	/// between two points, delete a point, and draw the whole shape freehand. A right click asks
	/// for the fill color. Each edit is one undo action.
	/// </summary>
	public class CurveTool : ITool
	{
		/// <summary>
		/// These strings are compared with SelectedMode in MouseDown and, except for Draw, are also
		/// the texts shown for the modes.
		/// </summary>
		public const string MODE_MOVE = "Move Points";
		public const string MODE_ADD_END = "Add Point to End";
		public const string MODE_ADD_BETWEEN = "Add Between Points";
		public const string MODE_DELETE = "Delete Point";
		public const string MODE_DRAW = "Draw";

		/// <summary>
		/// Freehand drawing adds a point once the mouse is this far (in work area units) from the
		/// last one.
		/// </summary>
		public const float FREEHAND_STEP = 5f;

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Static, so the selected mode is shared by all instances; it is built once in the static
		/// constructor.
		/// </summary>
		private static ToolModeManager m_toolModeManager;

		private ToolManager m_manager;
		private ICurve m_curve;
		/// <summary>
		/// The snapshot taken by Start. It serves as the undo's old value and is what MouseUp
		/// compares against.
		/// </summary>
		private IVariable m_oldValue;
		private Cursor m_cursor = Cursors.Default;
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// Index of the point following the mouse during MOVE_POINT and ADD_POINT; -1 otherwise.
		/// </summary>
		private int m_dragIndex = -1;
		private string m_caption;
		/// <summary>
		/// Last mouse position in point coordinates. DRAG moves by the difference from it, and
		/// AllowSelection hit-tests it.
		/// </summary>
		private PointF m_lastPos;

		public CurveTool(ToolManager manager)
		{
			m_manager = manager;
		}

		static CurveTool()
		{
			// The three arrays match by position: mode key, display text, icon.
			string[] modes = new string[] { MODE_MOVE, MODE_ADD_END, MODE_ADD_BETWEEN, MODE_DELETE, MODE_DRAW };
			string[] texts = new string[] { MODE_MOVE, MODE_ADD_END, MODE_ADD_BETWEEN, MODE_DELETE, "Freehand Drawing" };
			string[] icons = new string[] { "CurveMove.ico", "CurveAddEnd.ico", "CurveAddBetween.ico", "CurveDelete.ico", "Draw.ico" };
			m_toolModeManager = new ToolModeManager(modes, texts, icons);
		}

		public ICurve Curve
		{
			get { return m_curve; }
			set { m_curve = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_curve; }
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
			get { return "Curve Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new CurveToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			// Selection goes ahead only when no edit is running, the mode is Move, a curve is set,
			// and the last mouse position is not on one of its points.
			return m_operation == OPERATION.NONE && m_toolModeManager.SelectedMode == MODE_MOVE
				&& m_curve != null && HitIndex(manager, m_lastPos.X, m_lastPos.Y) == -1;
		}

		private PointF Center
		{
			get
			{
				// The average of all points; for example, (0,0), (10,0) and (10,20) give (6.67,
				// 6.67). With no points it returns PointF.Empty.
				PointF[] ps = m_curve.Points.GetPoints();
				float x = 0, y = 0;
				foreach (PointF p in ps)
				{
					x += p.X;
					y += p.Y;
				}
				return ps.Length == 0 ? PointF.Empty : new PointF(x / ps.Length, y / ps.Length);
			}
		}

		private int HitIndex(ToolManager manager, float x, float y)
		{
			PointF[] ps = m_curve.Points.GetPoints();
			// Searched from the last point down, so where points overlap the later one, which Draw
			// paints on top, is picked.
			for (int i = ps.Length - 1; i >= 0; i--)
			{
				if (manager.ControlPointHelper.HitTest(x, y, ps[i], false))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Index of the segment (from point i to i + 1, the last closing to the first) nearest to
		/// the position, measured in work area units.
		/// </summary>
		private int NearestSegment(ToolManager manager, PointF pos)
		{
			PointF[] ps = m_curve.Points.GetPoints();
			PointF p = manager.Transform(pos);
			int best = -1;
			float bestDistance = float.MaxValue;
			// An open curve has no closing segment. For four closed points the segments are 0-1,
			// 1-2, 2-3 and 3-0; for four open points only the first three.
			int count = m_curve.CurveType == CURVE_TYPE.OPEN_SMOOTH ? ps.Length - 1 : ps.Length;
			for (int i = 0; i < count; i++)
			{
				float d = SegmentDistance(p, manager.Transform(ps[i]), manager.Transform(ps[(i + 1) % ps.Length]));
				if (d < bestDistance)
				{
					bestDistance = d;
					best = i;
				}
			}
			return best;
		}

		private static float SegmentDistance(PointF p, PointF a, PointF b)
		{
			float dx = b.X - a.X, dy = b.Y - a.Y;
			float length = dx * dx + dy * dy;
			// The projection factor is clamped to 0..1, so beyond an end the distance is measured
			// to that endpoint. For example, a=(0,0), b=(10,0), p=(15,5) gives t=1.5, clamped to
			// 1, and a distance of about 7.07. A zero-length segment measures to a.
			float t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
			float x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
			return (float)Math.Sqrt(x * x + y * y);
		}

		private void SetPoints(PointCollection points)
		{
			// Each edit builds a changed copy and assigns it whole through the Points setter.
			m_curve.Points = points;
		}

		private void Start(string caption, OPERATION operation)
		{
			// Taken before any change, so the undo can restore the shape as it was before the
			// press.
			m_oldValue = m_curve.Copy();
			m_caption = caption;
			m_operation = operation;
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// Presses are ignored while an operation is already running.
			if (m_curve == null || m_operation != OPERATION.NONE)
				return;
			PointF pos = new PointF(x, y);
			m_lastPos = pos;
			string mode = m_toolModeManager.SelectedMode;

			// A right click outside Draw mode without Shift changes the colour instead of editing
			// points.
			if (button == MouseButtons.Right && mode != MODE_DRAW && !manager.InputHelper.IsShiftDown)
			{
				ChooseColor(manager);
				return;
			}

			PointCollection points = m_curve.Points.Copy();
			if (mode == MODE_DRAW)
			{
				// Freehand drawing throws away the old points and starts from the press position.
				Start(Language.Quarino.DRAW_CURVE, OPERATION.DRAW);
				points.Clear();
				points.AddPoint(pos);
				SetPoints(points);
			}
			else if (mode == MODE_ADD_END)
			{
				Start(Language.Quarino.ADD_CURVE_POINT, OPERATION.ADD_POINT);
				points.AddPoint(pos);
				SetPoints(points);
				// The new point is dragged with the mouse until the button is released.
				m_dragIndex = points.Count - 1;
			}
			else if (mode == MODE_ADD_BETWEEN)
			{
				int segment = NearestSegment(manager, pos);
				if (segment == -1)
					return;
				Start(Language.Quarino.ADD_CURVE_POINT, OPERATION.ADD_POINT);
				// The point goes after the segment's start. On the closing segment 3-0 of four
				// points it lands at index 4, the end, between the last point and the first.
				points.InsertPoint(segment + 1, pos);
				SetPoints(points);
				m_dragIndex = segment + 1;
			}
			else if (mode == MODE_DELETE)
			{
				int index = HitIndex(manager, x, y);
				if (index == -1)
					return;
				// Deletion is finished at once: the operation stays NONE and the undo is raised
				// immediately.
				Start(Language.Quarino.DELETE_CURVE_POINT, OPERATION.NONE);
				points.RemovePointAt(index);
				SetPoints(points);
				RaiseChanged(manager);
			}
			else if (manager.InputHelper.IsShiftDown)
			{
				// Shift turns the order: the first point goes last (left) or the last first (right).
				if (points.Count < 2)
					return;
				Start(Language.Quarino.ROTATE_CURVE_INDEX, OPERATION.NONE);
				if (button == MouseButtons.Left)
				{
					PointF first = points[0];
					points.RemovePointAt(0);
					points.AddPoint(first);
				}
				else
				{
					PointF last = points[points.Count - 1];
					points.RemovePointAt(points.Count - 1);
					points.InsertPoint(0, last);
				}
				SetPoints(points);
				RaiseChanged(manager);
			}
			else
			{
				// A point under the cursor wins over the centre handle.
				int index = HitIndex(manager, x, y);
				if (index != -1)
				{
					Start(Language.Quarino.MOVE_CURVE_POINT, OPERATION.MOVE_POINT);
					m_dragIndex = index;
				}
				else if (points.Count > 0 && manager.ControlPointHelper.HitTest(x, y, Center, false))
				{
					Start(Language.Quarino.MOVE_CURVE, OPERATION.DRAG);
				}
			}
			// A repaint is asked for even when the press started nothing.
			OnRequestDrawing();
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			PointF pos = new PointF(x, y);
			if (m_curve == null)
				return;
			if (m_operation == OPERATION.MOVE_POINT || m_operation == OPERATION.ADD_POINT)
			{
				PointCollection points = m_curve.Points.Copy();
				// m_dragIndex was set when this operation started, so it always indexes a point
				// here.
				points[m_dragIndex] = pos;
				SetPoints(points);
			}
			else if (m_operation == OPERATION.DRAG)
			{
				PointCollection points = m_curve.Points.Copy();
				for (int i = 0; i < points.Count; i++)
					points[i] = new PointF(points[i].X + pos.X - m_lastPos.X, points[i].Y + pos.Y - m_lastPos.Y);
				SetPoints(points);
			}
			else if (m_operation == OPERATION.DRAW)
			{
				PointCollection points = m_curve.Points.Copy();
				PointF last = manager.Transform(points[points.Count - 1]);
				PointF now = manager.Transform(pos);
				// The distance is measured after manager.Transform. A step that is too short
				// returns before m_lastPos changes.
				if (Math.Sqrt((now.X - last.X) * (now.X - last.X) + (now.Y - last.Y) * (now.Y - last.Y)) < FREEHAND_STEP)
					return;
				points.AddPoint(pos);
				SetPoints(points);
			}
			else
			{
				// With no operation running, moving only updates the hover cursor.
				m_cursor = HitIndex(manager, x, y) != -1 ? Cursors.Hand : Cursors.Default;
			}
			m_lastPos = pos;
			if (m_operation != OPERATION.NONE)
				OnRequestDrawing();
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_operation == OPERATION.NONE)
				return;
			m_operation = OPERATION.NONE;
			m_dragIndex = -1;
			// A press and release without movement leaves the points equal, so no undo is
			// recorded.
			if (!m_curve.Points.IsEqual(((ICurve)m_oldValue).Points))
				RaiseChanged(manager);
			OnRequestDrawing();
		}

		private void RaiseChanged(ToolManager manager)
		{
			// Also ends the operation, since the one-shot edits call this without going through
			// MouseUp.
			m_operation = OPERATION.NONE;
			string caption = m_caption;
			if (m_curve.Name != null)
				caption += " '" + m_curve.Name + "'";
			UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
			// The undo keeps the Start snapshot and a fresh copy of the curve as it is now.
			undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, m_oldValue, m_curve.Copy()));
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			// Without a listener the edit stays applied but no undo is recorded.
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
		}

		/// <summary>
		/// Asks for a color and gives it to the fill, or to the border of a shape without fill.
		/// </summary>
		private void ChooseColor(ToolManager manager)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.CustomColors = Utils.CustomColors;
			dlg.FullOpen = true;
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// The custom colours are stored back so the next dialog shows them again.
			Utils.CustomColors = dlg.CustomColors;
			Start(Language.Stickman.CHANGE_COLOR, OPERATION.NONE);
			// A fill shape gets a solid brush. A border shape gets a pen of the new colour that
			// keeps the old pen's width, or width 1 if it had no pen. Any other curve gets no
			// change and no undo.
			if (m_curve is IFillShape)
				((IFillShape)m_curve).Brush = new QuarinoSolidBrush(dlg.Color);
			else if (m_curve is IBorder)
				((IBorder)m_curve).Pen = new Pen(dlg.Color, ((IBorder)m_curve).Pen == null ? 1 : ((IBorder)m_curve).Pen.Width);
			else
				return;
			RaiseChanged(manager);
			OnRequestDrawing();
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		private void OnRequestDrawing()
		{
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		/// <summary>
		/// Outline through the points, the points (the first one green) and the centre.
		/// </summary>
		public void Draw(ToolManager manager)
		{
			if (m_curve == null)
				return;
			ToolGraphics g = manager.ToolGraphics;
			PointF[] ps = m_curve.Points.GetPoints();
			Pen pen = new Pen(Color.FromArgb(120, Color.Black), 1);
			for (int i = 0; i + 1 < ps.Length; i++)
				g.DrawLine(pen, ps[i], ps[i + 1]);
			// The closing line is drawn only for closed shapes with more than two points, and not
			// while drawing freehand.
			if (ps.Length > 2 && m_curve.CurveType != CURVE_TYPE.OPEN_SMOOTH && m_operation != OPERATION.DRAW)
				g.DrawLine(pen, ps[ps.Length - 1], ps[0]);
			// During freehand drawing only the lines are drawn, with no handles.
			if (m_operation == OPERATION.DRAW)
				return;
			for (int i = 0; i < ps.Length; i++)
				manager.ControlPointHelper.DrawPoint(ps[i].X, ps[i].Y, i == 0 ? Color.Lime : Color.Yellow, false, false);
			if (ps.Length > 0)
			{
				PointF c = Center;
				// The orange centre handle is the one MouseDown tests for dragging the whole
				// shape.
				manager.ControlPointHelper.DrawPoint(c.X, c.Y, Color.Orange, true, false);
			}
		}
	}
}
