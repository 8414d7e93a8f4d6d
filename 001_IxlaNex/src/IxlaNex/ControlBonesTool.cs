using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Builds a skeleton in the figure editor. Modes: add a control point (press, drag to place,
	/// release), add a bone (press on a point, release on another), move a control point (its bones
	/// and attached graphics follow) and delete the bone under a click. Each edit is one undo
	/// action; points and bones are added through QuarinoHelper like the other figure edits.
	/// </summary>
	public class ControlBonesTool : ITool
	{
		public const string MODE_ADD_POINT = "Add Control Point";
		public const string MODE_ADD_BONE = "Add Bone";
		public const string MODE_MOVE_POINT = "Move Control Point";
		public const string MODE_DELETE_BONE = "Delete Bone";

		/// <summary>
		/// A click this close to a bone (in work area units) hits it.
		/// </summary>
		public const float BONE_HIT_MARGIN = 5f;

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Static, so every instance shares one mode list and one selected mode.
		/// </summary>
		private static ToolModeManager m_toolModeManager;

		private ControlBoneCollection m_controlBones;
		private Cursor m_cursor = Cursors.Default;
		/// <summary>
		/// NONE while idle; set on press and cleared first thing on release.
		/// </summary>
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// The point pressed on in add-bone or move mode, used until the release.
		/// </summary>
		private PointElement m_startPoint;
		/// <summary>
		/// A copy of the moved point taken before the drag, used as the undo's old value and to
		/// test whether the point moved.
		/// </summary>
		private IVariable m_oldValue;
		private MoveControlPointHelper m_moveHelper;
		private PointF m_mouseDown;
		private PointF m_mouseCurrent;

		static ControlBonesTool()
		{
			string[] modes = new string[] { MODE_ADD_POINT, MODE_ADD_BONE, MODE_MOVE_POINT, MODE_DELETE_BONE };
			string[] icons = new string[] { "BonesAddPoint.ico", "BonesAddBone.ico", "BonesMovePoint.ico", "BonesDelete.ico" };
			m_toolModeManager = new ToolModeManager(modes, modes, icons);
		}

		public ControlBoneCollection ControlBones
		{
			get { return m_controlBones; }
			set { m_controlBones = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_controlBones; }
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
			get { return "Bones Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new BonesToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		private QuarinoDocument Doc
		{
			get { return m_controlBones == null ? null : m_controlBones.Doc; }
		}

		private PointElement[] Points
		{
			get
			{
				// With no collection an empty array is returned, so hit tests and drawing loop
				// over nothing.
				if (m_controlBones == null || m_controlBones.ControlPoints == null)
					return new PointElement[0];
				return m_controlBones.ControlPoints.GetPoints();
			}
		}

		/// <summary>
		/// The matrix from the points' own coordinates to the document.
		/// </summary>
		private Matrix PointMatrix
		{
			get
			{
				if (m_controlBones == null || m_controlBones.ControlPoints == null)
					return new Matrix();
				return m_controlBones.ControlPoints.ComputeMatrix();
			}
		}

		private PointF ToDocument(PointF p)
		{
			PointF[] ps = new PointF[] { p };
			PointMatrix.TransformPoints(ps);
			return ps[0];
		}

		private PointF ToLocal(PointF p)
		{
			PointF[] ps = new PointF[] { p };
			Matrix inverse = PointMatrix;
			// A singular matrix has no inverse; the point is then returned unchanged.
			if (inverse.IsInvertible)
			{
				inverse.Invert();
				inverse.TransformPoints(ps);
			}
			return ps[0];
		}

		private PointElement HitPoint(ToolManager manager, float x, float y)
		{
			PointElement[] points = Points;
			// Searched from the end, so of overlapping points the one Draw paints last wins.
			for (int i = points.Length - 1; i >= 0; i--)
			{
				if (manager.ControlPointHelper.HitTest(x, y, ToDocument(points[i].Pos), false))
					return points[i];
			}
			return null;
		}

		private BoneElement HitBone(ToolManager manager, float x, float y)
		{
			if (m_controlBones == null || m_controlBones.BoneManager == null || m_controlBones.ControlPoints == null)
				return null;
			// The click and both bone ends are taken to work area units so the margin is measured
			// there.
			PointF p = manager.Transform(new PointF(x, y));
			foreach (BoneElement bone in m_controlBones.GetControlBones())
			{
				PointElement[] ends = BonePattern.GetBoneControlPoints(bone, Doc);
				PointF a = manager.Transform(ToDocument(ends[0].Pos));
				PointF b = manager.Transform(ToDocument(ends[1].Pos));
				float dx = b.X - a.X, dy = b.Y - a.Y;
				float length = dx * dx + dy * dy;
				// t projects the click onto the segment, clamped to 0..1; length is the squared
				// length, and a zero-length bone uses t = 0. Example: ends (0,0) and (10,0), click
				// (4,3) gives t = 0.4, nearest (4,0), distance 3, a hit; click (14,3) clamps t to
				// 1, distance 5, a miss.
				float t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
				float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
				if (Math.Sqrt(ex * ex + ey * ey) < BONE_HIT_MARGIN)
					return bone;
			}
			return null;
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// Ignored unless a collection with a document is set, the app is an IQuarino, the left
			// button is pressed and no operation is under way.
			if (m_controlBones == null || Doc == null || !(manager.App is IQuarino) || button != MouseButtons.Left || m_operation != OPERATION.NONE)
				return;
			m_mouseDown = new PointF(x, y);
			m_mouseCurrent = m_mouseDown;
			string mode = m_toolModeManager.SelectedMode;
			if (mode == MODE_ADD_POINT)
			{
				m_operation = OPERATION.ADD_POINT;
			}
			else if (mode == MODE_ADD_BONE)
			{
				m_startPoint = HitPoint(manager, x, y);
				if (m_startPoint != null)
					m_operation = OPERATION.DRAW;
			}
			else if (mode == MODE_MOVE_POINT)
			{
				m_startPoint = HitPoint(manager, x, y);
				if (m_startPoint != null)
				{
					// The copy must be taken and StartDrag called before the first move changes
					// the point.
					m_oldValue = m_startPoint.Copy();
					m_moveHelper = new MoveControlPointHelper(m_startPoint, Doc);
					m_moveHelper.StartDrag();
					m_operation = OPERATION.MOVE_POINT;
				}
			}
			else if (mode == MODE_DELETE_BONE)
			{
				// Deletion happens at the press and sets no operation, so the following MouseUp
				// returns at once.
				BoneElement bone = HitBone(manager, x, y);
				if (bone == null)
					return;
				IQuarino app = (IQuarino)manager.App;
				UndoSubUndoListAction undo = new UndoSubUndoListAction("Delete Bone '" + bone.Name + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undo);
				// The expressions binding the bone's ends are removed before the bone itself, all
				// in one undo action.
				helper.RemoveExpression(bone.Name + ".P1");
				helper.RemoveExpression(bone.Name + ".P2");
				helper.RemoveVariable(bone);
				RaiseChanged(helper, undo);
			}
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			m_mouseCurrent = new PointF(x, y);
			if (m_operation == OPERATION.MOVE_POINT)
			{
				// The dragged point jumps to the mouse position converted to the collection's
				// coordinates, then the helper is updated for the new position.
				m_startPoint.Pos = ToLocal(m_mouseCurrent);
				m_moveHelper.Update();
			}
			else if (m_operation == OPERATION.NONE)
			{
				// While idle only the cursor changes, with no redraw request.
				m_cursor = HitPoint(manager, x, y) != null ? Cursors.Hand : Cursors.Default;
				return;
			}
			// Reached for ADD_POINT, DRAW and MOVE_POINT, so the preview follows the mouse.
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			OPERATION operation = m_operation;
			// The edit below refreshes the tool, which ends this one: it must be idle by then.
			m_operation = OPERATION.NONE;
			if (operation == OPERATION.NONE)
				return;
			IQuarino app = (IQuarino)manager.App;
			if (operation == OPERATION.ADD_POINT)
			{
				UndoSubUndoListAction undo = new UndoSubUndoListAction(MODE_ADD_POINT);
				QuarinoHelper helper = new QuarinoHelper(app, undo);
				PointElement point = new PointElement();
				point.Name = Doc.Calculator.GenerateNewName("point");
				point.Pos = ToLocal(m_mouseCurrent);
				helper.AddVariable(point);
				// Its draw operation goes under the collection's parent, or the document's draw
				// order root when there is none.
				DrawOperationCollection parent = m_controlBones.ControlPoints != null && m_controlBones.ControlPoints.Parent != null
					? m_controlBones.ControlPoints.Parent : Doc.DrawOrderManager;
				helper.AddDrawOperation(DrawOrderManager.GetStandardDrawOperation(point), parent, -1);
				RaiseChanged(helper, undo);
			}
			else if (operation == OPERATION.DRAW)
			{
				PointElement end = HitPoint(manager, m_mouseCurrent.X, m_mouseCurrent.Y);
				// Releasing over no point or over the start point adds nothing and records no
				// undo.
				if (end == null || end == m_startPoint)
					return;
				UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.CREATE_BONE);
				QuarinoHelper helper = new QuarinoHelper(app, undo);
				BoneElement bone = new BoneElement();
				bone.Name = Doc.Calculator.GenerateNewName("bone");
				// The bone's length is the current distance between its points in their own
				// coordinates, for example 5 for points at (0,0) and (3,4).
				bone.Distance = Vecmath.Length(Vecmath.Subtract(end.Pos, m_startPoint.Pos));
				helper.AddVariable(bone);
				helper.AddExpression(bone.Name + ".P1", m_startPoint.Name);
				helper.AddExpression(bone.Name + ".P2", end.Name);
				RaiseChanged(helper, undo);
			}
			else if (operation == OPERATION.MOVE_POINT)
			{
				// A drag that ends at the starting position records no undo action.
				if (((PointElement)m_oldValue).Pos == m_startPoint.Pos)
					return;
				UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.MOVE_CONTROL_POINT + " '" + m_startPoint.Name + "'");
				// The point's own change comes first, then the helper's sub-undos, then a graphics
				// refresh.
				undo.AddSubUndo(new ChangeVariableSubUndo(app, m_oldValue, m_startPoint.Copy()));
				m_moveHelper.AddUndoAction(app, undo);
				undo.AddSubAction(new RefreshGraphicsSubAction(app));
				if (Changed != null)
					Changed(this, new UndoActionEventArgs(undo));
			}
		}

		/// <summary>
		/// Refreshes the views the helper marked and hands on its undo action.
		/// </summary>
		private void RaiseChanged(QuarinoHelper helper, UndoSubUndoListAction undo)
		{
			helper.Refresh();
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
		/// Bones as lines between their points, the points, and the bone or point being added.
		/// </summary>
		public void Draw(ToolManager manager)
		{
			if (m_controlBones == null)
				return;
			ToolGraphics g = manager.ToolGraphics;
			// Semi-transparent blue (alpha 180 of 255), 3 units wide, for both the bones and the
			// bone preview.
			Pen bonePen = new Pen(Color.FromArgb(180, Color.Blue), 3);
			if (m_controlBones.BoneManager != null && m_controlBones.ControlPoints != null)
			{
				foreach (BoneElement bone in m_controlBones.GetControlBones())
				{
					PointElement[] ends = BonePattern.GetBoneControlPoints(bone, Doc);
					g.DrawLine(bonePen, ToDocument(ends[0].Pos), ToDocument(ends[1].Pos));
				}
			}
			foreach (PointElement point in Points)
			{
				PointF p = ToDocument(point.Pos);
				manager.ControlPointHelper.DrawPoint(p.X, p.Y, Color.Red, false, false);
			}
			if (m_operation == OPERATION.DRAW)
				g.DrawLine(bonePen, ToDocument(m_startPoint.Pos), m_mouseCurrent);
			else if (m_operation == OPERATION.ADD_POINT)
				manager.ControlPointHelper.DrawPoint(m_mouseCurrent.X, m_mouseCurrent.Y, Color.Red, true, false);
		}
	}
}
