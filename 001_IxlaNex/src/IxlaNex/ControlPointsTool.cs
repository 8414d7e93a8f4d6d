using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Moves the control points of one collection. Left click selects a point (Shift adds to the
	/// selection) and drags the selected points; a left drag on an empty spot selects the points in
	/// the rectangle, a click there unselects all; a right drag moves the selected points. Ctrl and a
	/// click locks or unlocks a point, or on an empty spot locks the selected points or unlocks all.
	/// A letter key sets the collection's pose of that name. Locked points never move. Each drag or
	/// pose is one undo action.
	/// </summary>
	public class ControlPointsTool : ITool
	{
		public class SelectedPoseEventArgs : EventArgs
		{
			private string m_key;

			public SelectedPoseEventArgs(string key)
			{
				m_key = key;
			}

			public string Key
			{
				get { return m_key; }
			}
		}

		public delegate void SelectedPoseEventHandler(object sender, SelectedPoseEventArgs evt);

		/// <summary>
		/// Raised when a pose is set by its key or a drag ends in a stored pose.
		/// </summary>
		public event SelectedPoseEventHandler SelectedPose;
		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// A point counts as in a pose while it lies this close to the pose's position.
		/// </summary>
		public const float POSE_TOLERANCE = 0.5f;

		private QuarinoDocument m_doc;
		private ControlPointCollection m_controlPoints;
		private Cursor m_cursor = Cursors.Default;
		private OPERATION m_operation = OPERATION.NONE;
		private PointElement m_mouseOverPoint;
		private ArrayList m_movedPoints = new ArrayList();
		private ArrayList m_oldValues = new ArrayList();
		private ArrayList m_moveHelpers = new ArrayList();
		private PointF m_mouseDown;
		private PointF m_mouseCurrent;
		private PointF m_lastLocal;
		private PointF m_lastLocalAbsolute;
		private bool m_moved = false;

		public ControlPointsTool(QuarinoDocument doc)
		{
			m_doc = doc;
		}

		public QuarinoDocument Doc
		{
			get { return m_doc; }
		}

		public ControlPointCollection ControlPoints
		{
			get { return m_controlPoints; }
			set { m_controlPoints = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_controlPoints; }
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
			get { return "Control Points Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new ControlPointsToolObjectBrowserData();
		}

		/// <summary>
		/// Selection may take a click only while idle and not over a point.
		/// </summary>
		public bool AllowSelection(ToolManager manager)
		{
			return m_operation == OPERATION.NONE && m_mouseOverPoint == null;
		}

		private PointElement[] Points
		{
			get { return m_controlPoints == null ? new PointElement[0] : m_controlPoints.GetPoints(); }
		}

		/// <summary>
		/// The point in document coordinates, or in work area units for an absolute point.
		/// </summary>
		private PointF Place(PointElement point)
		{
			PointF[] ps = new PointF[] { point.Pos };
			m_controlPoints.ComputeMatrix().TransformPoints(ps);
			return ps[0];
		}

		/// <summary>
		/// The mouse in the collection's own coordinates; absolute points live in work area units.
		/// </summary>
		private PointF ToLocal(ToolManager manager, float x, float y, bool absolute)
		{
			PointF[] ps = new PointF[] { absolute ? manager.Transform(new PointF(x, y)) : new PointF(x, y) };
			Matrix inverse = m_controlPoints.ComputeMatrix();
			if (inverse.IsInvertible)
			{
				inverse.Invert();
				inverse.TransformPoints(ps);
			}
			return ps[0];
		}

		/// <summary>
		/// The topmost point under the mouse, or null.
		/// </summary>
		private PointElement HitPoint(ToolManager manager, float x, float y)
		{
			PointElement[] points = Points;
			for (int i = points.Length - 1; i >= 0; i--)
			{
				if (manager.ControlPointHelper.HitTest(x, y, Place(points[i]), m_controlPoints.IsAbsolute(points[i])))
					return points[i];
			}
			return null;
		}

		private void OnRequestDrawing()
		{
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void Draw(ToolManager manager)
		{
			if (m_controlPoints == null)
				return;
			ToolGraphics g = manager.ToolGraphics;
			foreach (PointElement point in Points)
			{
				PointF p = Place(point);
				bool absolute = m_controlPoints.IsAbsolute(point);
				// A ring tells the side: yellow for "right...", turquoise for "left...".
				string name = point.Name == null ? "" : point.Name.ToLower();
				if (name.StartsWith("right"))
					manager.ControlPointHelper.DrawPoint(p.X, p.Y, Color.Yellow, false, Color.Black, absolute);
				else if (name.StartsWith("left"))
					manager.ControlPointHelper.DrawPoint(p.X, p.Y, Color.Turquoise, false, Color.Black, absolute);

				Color color = Color.Red;
				if (point.PointState == PointElement.POINT_STATE.SELECTED)
					color = Color.Blue;
				else if (point.PointState == PointElement.POINT_STATE.LOCKED)
					color = Color.Gray;
				manager.ControlPointHelper.DrawPoint(p.X, p.Y, color, false, absolute);
			}
			if (m_operation == OPERATION.SELECT)
			{
				RectangleF rect = SelectionRectangle;
				g.DrawRectangle(new Pen(Color.FromArgb(150, Color.Blue), 1), rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		private RectangleF SelectionRectangle
		{
			get
			{
				float x = Math.Min(m_mouseDown.X, m_mouseCurrent.X);
				float y = Math.Min(m_mouseDown.Y, m_mouseCurrent.Y);
				return new RectangleF(x, y, Math.Abs(m_mouseCurrent.X - m_mouseDown.X), Math.Abs(m_mouseCurrent.Y - m_mouseDown.Y));
			}
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			if (m_controlPoints == null || m_operation != OPERATION.NONE)
				return;
			m_mouseDown = new PointF(x, y);
			m_mouseCurrent = m_mouseDown;
			PointElement hit = HitPoint(manager, x, y);
			bool ctrl = manager.InputHelper.IsCtrlDown;
			bool shift = manager.InputHelper.IsShiftDown;

			if (button == MouseButtons.Left && ctrl)
			{
				if (hit != null)
				{
					hit.PointState = hit.PointState == PointElement.POINT_STATE.LOCKED ? PointElement.POINT_STATE.NONE : PointElement.POINT_STATE.LOCKED;
				}
				else if (HasSelectedPoints())
				{
					LockSelectedPoints();
				}
				else
				{
					UnlockPoints();
				}
				OnRequestDrawing();
				return;
			}

			if (button == MouseButtons.Left)
			{
				if (hit == null)
				{
					if (!shift)
						SetSelection(null);
					m_operation = OPERATION.SELECT;
				}
				else
				{
					if (hit.PointState != PointElement.POINT_STATE.SELECTED)
					{
						if (!shift)
							SetSelection(null);
						if (hit.PointState != PointElement.POINT_STATE.LOCKED)
							hit.PointState = PointElement.POINT_STATE.SELECTED;
					}
					StartMove(manager, x, y, hit);
				}
			}
			else if (button == MouseButtons.Right)
			{
				StartMove(manager, x, y, hit);
			}
			OnRequestDrawing();
		}

		private bool HasSelectedPoints()
		{
			foreach (PointElement point in Points)
			{
				if (point.PointState == PointElement.POINT_STATE.SELECTED)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Unselects every point but the given one (none for null); locked points stay locked.
		/// </summary>
		private void SetSelection(PointElement selected)
		{
			foreach (PointElement point in Points)
			{
				if (point.PointState == PointElement.POINT_STATE.SELECTED && point != selected)
					point.PointState = PointElement.POINT_STATE.NONE;
			}
		}

		/// <summary>
		/// Moves the selected points, or the point under the mouse when none is selected.
		/// </summary>
		private void StartMove(ToolManager manager, float x, float y, PointElement hit)
		{
			m_movedPoints.Clear();
			m_oldValues.Clear();
			m_moveHelpers.Clear();
			foreach (PointElement point in Points)
			{
				if (point.PointState == PointElement.POINT_STATE.SELECTED)
					m_movedPoints.Add(point);
			}
			if (m_movedPoints.Count == 0 && hit != null && hit.PointState != PointElement.POINT_STATE.LOCKED)
				m_movedPoints.Add(hit);
			if (m_movedPoints.Count == 0)
				return;
			foreach (PointElement point in m_movedPoints)
			{
				m_oldValues.Add(point.Copy());
				MoveControlPointHelper helper = new MoveControlPointHelper(point, m_doc);
				helper.StartDrag();
				m_moveHelpers.Add(helper);
			}
			m_lastLocal = ToLocal(manager, x, y, false);
			m_lastLocalAbsolute = ToLocal(manager, x, y, true);
			m_moved = false;
			m_operation = OPERATION.MOVE_POINT;
			m_cursor = Cursors.SizeAll;
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			m_mouseCurrent = new PointF(x, y);
			if (m_operation == OPERATION.MOVE_POINT)
			{
				PointF local = ToLocal(manager, x, y, false);
				PointF localAbsolute = ToLocal(manager, x, y, true);
				PointF delta = new PointF(local.X - m_lastLocal.X, local.Y - m_lastLocal.Y);
				PointF deltaAbsolute = new PointF(localAbsolute.X - m_lastLocalAbsolute.X, localAbsolute.Y - m_lastLocalAbsolute.Y);
				m_lastLocal = local;
				m_lastLocalAbsolute = localAbsolute;
				for (int i = 0; i < m_movedPoints.Count; i++)
				{
					PointElement point = (PointElement)m_movedPoints[i];
					PointF d = m_controlPoints.IsAbsolute(point) ? deltaAbsolute : delta;
					point.Pos = new PointF(point.Pos.X + d.X, point.Pos.Y + d.Y);
					((MoveControlPointHelper)m_moveHelpers[i]).Update();
				}
				m_moved = true;
			}
			else if (m_operation == OPERATION.NONE)
			{
				m_mouseOverPoint = m_controlPoints == null ? null : HitPoint(manager, x, y);
				m_cursor = m_mouseOverPoint != null ? Cursors.Hand : Cursors.Default;
			}
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_operation == OPERATION.SELECT)
			{
				RectangleF rect = SelectionRectangle;
				foreach (PointElement point in Points)
				{
					PointF p = Place(point);
					if (m_controlPoints.IsAbsolute(point))
					{
						PointF[] ps = new PointF[] { p };
						Matrix inverse = manager.Matrix.Clone();
						if (inverse.IsInvertible)
						{
							inverse.Invert();
							inverse.TransformPoints(ps);
						}
						p = ps[0];
					}
					if (rect.Contains(p) && point.PointState != PointElement.POINT_STATE.LOCKED)
						point.PointState = PointElement.POINT_STATE.SELECTED;
				}
			}
			else if (m_operation == OPERATION.MOVE_POINT && m_moved)
			{
				string caption = m_movedPoints.Count == 1
					? Language.Quarino.MOVE_CONTROL_POINT + " '" + ((PointElement)m_movedPoints[0]).Name + "'"
					: Language.Quarino.DRAG_CONTROL_POINTS;
				UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
				for (int i = 0; i < m_movedPoints.Count; i++)
				{
					PointElement point = (PointElement)m_movedPoints[i];
					undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, (IVariable)m_oldValues[i], point.Copy()));
					((MoveControlPointHelper)m_moveHelpers[i]).AddUndoAction(manager.App, undo);
				}
				undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
				if (Changed != null)
					Changed(this, new UndoActionEventArgs(undo));
				string pose = EstimatePose();
				if (pose != null && SelectedPose != null)
					SelectedPose(this, new SelectedPoseEventArgs(pose));
			}
			m_operation = OPERATION.NONE;
			m_movedPoints.Clear();
			m_oldValues.Clear();
			m_moveHelpers.Clear();
			m_cursor = Cursors.Default;
			OnRequestDrawing();
		}

		/// <summary>
		/// A letter key sets the pose stored under that letter.
		/// </summary>
		public void KeyDown(ToolManager manager, Keys key)
		{
			if (m_controlPoints == null || m_operation != OPERATION.NONE || key < Keys.A || key > Keys.Z)
				return;
			if (manager.InputHelper.IsCtrlDown)
				return;
			string poseKey = key.ToString();
			KeyControlManager.ControlPointPose pose = m_controlPoints.GetPose(poseKey);
			if (pose == null)
				return;
			PointElement[] points = Points;
			IVariable[] oldValues = new IVariable[points.Length];
			for (int i = 0; i < points.Length; i++)
				oldValues[i] = points[i].Copy();
			pose.SetPose(m_doc);
			UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.CHANGE_POSE + " '" + poseKey + "'");
			for (int i = 0; i < points.Length; i++)
			{
				if (points[i].Pos != ((PointElement)oldValues[i]).Pos)
					undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, oldValues[i], points[i].Copy()));
			}
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
			if (SelectedPose != null)
				SelectedPose(this, new SelectedPoseEventArgs(poseKey));
			OnRequestDrawing();
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		/// <summary>
		/// The key of the stored pose the points are in, the closest when several fit; null when
		/// the points are in none.
		/// </summary>
		public string EstimatePose()
		{
			if (m_controlPoints == null)
				return null;
			Hashtable positions = new Hashtable();
			foreach (PointElement point in Points)
			{
				if (point.Name != null)
					positions[point.Name] = point.Pos;
			}
			string best = null;
			float bestDistance = float.MaxValue;
			foreach (KeyControlManager.ControlPointPose pose in m_controlPoints.GetPoses())
			{
				string[] names = pose.GetPointNames();
				PointF[] posePositions = pose.GetPositions();
				if (names.Length == 0)
					continue;
				float distance = 0;
				bool fits = true;
				for (int i = 0; i < names.Length && fits; i++)
				{
					if (!positions.ContainsKey(names[i]))
					{
						fits = false;
						break;
					}
					PointF p = (PointF)positions[names[i]];
					float d = (float)Math.Sqrt((p.X - posePositions[i].X) * (p.X - posePositions[i].X) + (p.Y - posePositions[i].Y) * (p.Y - posePositions[i].Y));
					fits = d <= POSE_TOLERANCE;
					distance += d;
				}
				if (fits && distance < bestDistance)
				{
					best = pose.Key;
					bestDistance = distance;
				}
			}
			return best;
		}

		/// <summary>
		/// Locks the selected points, so they keep their place.
		/// </summary>
		public void LockSelectedPoints()
		{
			foreach (PointElement point in Points)
			{
				if (point.PointState == PointElement.POINT_STATE.SELECTED)
					point.PointState = PointElement.POINT_STATE.LOCKED;
			}
		}

		/// <summary>
		/// Unlocks every locked point of the collection.
		/// </summary>
		public void UnlockPoints()
		{
			foreach (PointElement point in Points)
			{
				if (point.PointState == PointElement.POINT_STATE.LOCKED)
					point.PointState = PointElement.POINT_STATE.NONE;
			}
		}
	}
}
