/*
 * Mouse tool that changes an IRectangle and reports each finished edit as an undo action through
 * Changed. MouseDown notes the start point, a copy of the element and its box, and picks an
 * operation from the mode and from where the click lands; MouseMove recomputes the box from that
 * starting box and the mouse offset; MouseUp ends the operation and raises Changed only if the box
 * differs. With no operation running, MouseMove only tracks the hovered edge or corner to set the
 * cursor, which AllowSelection also uses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Edits a rectangle or ellipse. In move mode a drag on an edge or corner moves that edge or
	/// corner and a drag inside moves the whole shape; in draw mode a drag spans a new rectangle
	/// (a square with Shift). A right click asks for the fill color. Each edit is one undo action.
	/// </summary>
	public class RectangleTool : ITool
	{
		public const string MODE_MOVE = "Move";
		public const string MODE_SET_RECTANGLE = "Set Rectangle";

		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Static, so every RectangleTool shares one selected mode.
		/// </summary>
		private static ToolModeManager m_toolModeManager;

		private ToolManager m_manager;
		private IRectangle m_rectangle;
		/// <summary>
		/// Copy of the element taken before an edit, used as the undo value in RaiseChanged.
		/// </summary>
		private IVariable m_oldValue;
		/// <summary>
		/// The box at mouse down; each move computes the new box from it, so offsets never add up.
		/// </summary>
		private RectangleF m_oldRectangle;
		private Cursor m_cursor = Cursors.Default;
		private OPERATION m_operation = OPERATION.NONE;
		/// <summary>
		/// Edge or corner being dragged, or the one under the mouse while idle.
		/// </summary>
		private RectangleHelper.RECTANGLE_PART m_part = RectangleHelper.RECTANGLE_PART.NONE;
		private PointF m_mouseDown;

		public RectangleTool(ToolManager manager)
		{
			m_manager = manager;
		}

		static RectangleTool()
		{
			string[] modes = new string[] { MODE_MOVE, MODE_SET_RECTANGLE };
			string[] texts = new string[] { "Move", "Draw" };
			string[] icons = new string[] { "RectangleMove.ico", "RectangleDraw.ico" };
			m_toolModeManager = new ToolModeManager(modes, texts, icons);
		}

		public IRectangle Rectangle
		{
			get { return m_rectangle; }
			set { m_rectangle = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return m_rectangle; }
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
			get { return "Rectangle Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new RectangleToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			// Selection is allowed only in move mode, with no edit running and the mouse over no
			// edge or corner of the box.
			return m_operation == OPERATION.NONE && m_part == RectangleHelper.RECTANGLE_PART.NONE
				&& m_toolModeManager.SelectedMode == MODE_MOVE;
		}

		/// <summary>
		/// The rectangle with positive width and height.
		/// </summary>
		private static RectangleF Normalize(float x1, float y1, float x2, float y2)
		{
			// Works for any pair of corners: (10, 20) and (4, 5) give x 4, y 5, width 6, height
			// 15.
			return new RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// A second press during an edit is ignored, so one edit always finishes with MouseUp.
			if (m_rectangle == null || m_operation != OPERATION.NONE)
				return;
			m_mouseDown = new PointF(x, y);
			// In move mode a right click only picks a colour; in draw mode it does nothing.
			if (button == MouseButtons.Right && m_toolModeManager.SelectedMode == MODE_MOVE)
			{
				ChooseColor(manager);
				return;
			}
			if (button != MouseButtons.Left)
				return;
			m_oldValue = ((IVariable)m_rectangle).Copy();
			m_oldRectangle = m_rectangle.Rectangle;
			if (m_toolModeManager.SelectedMode == MODE_SET_RECTANGLE)
			{
				// Draw mode resets the box to zero size at the click, and later moves span it from
				// there.
				m_rectangle.Rectangle = new RectangleF(x, y, 0, 0);
				m_operation = OPERATION.DRAW;
				return;
			}
			// Edges and corners are checked before the inside, so a click on a border resizes
			// rather than moves.
			m_part = manager.RectangleHelper.HitPart(x, y, m_oldRectangle);
			if (m_part != RectangleHelper.RECTANGLE_PART.NONE)
			{
				m_operation = OPERATION.EXPAND;
				m_cursor = manager.RectangleHelper.RectanglePartCursor(m_part);
			}
			else if (m_oldRectangle.Contains(x, y))
			{
				// A click outside the box and off its edges starts nothing, so MouseUp will do
				// nothing either.
				m_operation = OPERATION.DRAG;
				m_cursor = Cursors.SizeAll;
			}
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			if (m_rectangle == null)
				return;
			// Every case starts again from the box at mouse down and the offset from the
			// mouse-down point.
			RectangleF r = m_oldRectangle;
			float left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
			float dx = x - m_mouseDown.X, dy = y - m_mouseDown.Y;
			switch (m_operation)
			{
				case OPERATION.DRAW:
					if (manager.InputHelper.IsShiftDown)
					{
						// Shift uses the larger offset for both sides, keeping each sign: dx 30,
						// dy -10 gives a 30 by 30 square up and to the right.
						float side = Math.Max(Math.Abs(dx), Math.Abs(dy));
						dx = dx < 0 ? -side : side;
						dy = dy < 0 ? -side : side;
					}
					m_rectangle.Rectangle = Normalize(m_mouseDown.X, m_mouseDown.Y, m_mouseDown.X + dx, m_mouseDown.Y + dy);
					break;
				case OPERATION.DRAG:
					m_rectangle.Rectangle = new RectangleF(r.X + dx, r.Y + dy, r.Width, r.Height);
					break;
				case OPERATION.EXPAND:
					// A corner moves two edges and a side moves one, according to the part hit at
					// mouse down.
					if (m_part == RectangleHelper.RECTANGLE_PART.LEFT || m_part == RectangleHelper.RECTANGLE_PART.TOP_LEFT || m_part == RectangleHelper.RECTANGLE_PART.BOTTOM_LEFT)
						left += dx;
					if (m_part == RectangleHelper.RECTANGLE_PART.RIGHT || m_part == RectangleHelper.RECTANGLE_PART.TOP_RIGHT || m_part == RectangleHelper.RECTANGLE_PART.BOTTOM_RIGHT)
						right += dx;
					if (m_part == RectangleHelper.RECTANGLE_PART.TOP || m_part == RectangleHelper.RECTANGLE_PART.TOP_LEFT || m_part == RectangleHelper.RECTANGLE_PART.TOP_RIGHT)
						top += dy;
					if (m_part == RectangleHelper.RECTANGLE_PART.BOTTOM || m_part == RectangleHelper.RECTANGLE_PART.BOTTOM_LEFT || m_part == RectangleHelper.RECTANGLE_PART.BOTTOM_RIGHT)
						bottom += dy;
					// Dragging an edge past the opposite one flips the box: left 0, right 100, dx
					// 150 gives left 150 and a box at x 100 with width 50.
					m_rectangle.Rectangle = Normalize(left, top, right, bottom);
					break;
				default:
					// With no edit running, hovering only updates the part and cursor and returns
					// without a redraw.
					m_part = manager.RectangleHelper.HitPart(x, y, m_rectangle.Rectangle);
					m_cursor = m_part != RectangleHelper.RECTANGLE_PART.NONE ? manager.RectangleHelper.RectanglePartCursor(m_part)
						: (m_rectangle.Rectangle.Contains(x, y) ? Cursors.SizeAll : Cursors.Default);
					return;
			}
			OnRequestDrawing();
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
			if (m_operation == OPERATION.NONE)
				return;
			// DRAW gives DRAW_ELEMENTS, EXPAND gives EXPAND, and DRAG is switched to MOVE just
			// below.
			string caption = m_operation == OPERATION.DRAW ? Language.Quarino.DRAW_ELEMENTS : Language.Quarino.EXPAND;
			if (m_operation == OPERATION.DRAG)
				caption = Language.Quarino.MOVE;
			// The state is cleared before Changed is raised, so the tool is idle again when
			// listeners run.
			m_operation = OPERATION.NONE;
			m_part = RectangleHelper.RECTANGLE_PART.NONE;
			// A click without movement leaves the box as it was, so no undo action is made.
			if (m_rectangle.Rectangle != m_oldRectangle)
				RaiseChanged(manager, caption);
			OnRequestDrawing();
		}

		private void RaiseChanged(ToolManager manager, string caption)
		{
			IVariable variable = (IVariable)m_rectangle;
			// Adds the element's name in quotes, for example Move 'Box', when it has one.
			if (variable.Name != null)
				caption += " '" + variable.Name + "'";
			UndoSubUndoListAction undo = new UndoSubUndoListAction(caption);
			// The undo holds the value from before the edit and a copy of the value now; the tool
			// does not add it to any list itself, but hands it on through Changed.
			undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, m_oldValue, variable.Copy()));
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
		}

		/// <summary>
		/// Asks for a color and gives it to the fill, or to the border of a shape without fill.
		/// </summary>
		private void ChooseColor(ToolManager manager)
		{
			ColorDialog dlg = new ColorDialog();
			// Custom colours are shared through Utils, so picks from earlier dialogs are offered
			// again.
			dlg.CustomColors = Utils.CustomColors;
			dlg.FullOpen = true;
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			Utils.CustomColors = dlg.CustomColors;
			// The undo value is taken only after the dialog returns OK, so a cancel changes
			// nothing.
			m_oldValue = ((IVariable)m_rectangle).Copy();
			// A filled shape gets a solid brush in the new colour; otherwise an outlined shape
			// gets a new pen of that colour with the old width, or 1 when there is no pen.
			if (m_rectangle is IFillShape)
				((IFillShape)m_rectangle).Brush = new QuarinoSolidBrush(dlg.Color);
			else if (m_rectangle is IBorder)
				((IBorder)m_rectangle).Pen = new Pen(dlg.Color, ((IBorder)m_rectangle).Pen == null ? 1 : ((IBorder)m_rectangle).Pen.Width);
			else
				return;
			// Reached only when the colour was applied to a fill or a border.
			RaiseChanged(manager, Language.Stickman.CHANGE_COLOR);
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
		/// The frame and its corners.
		/// </summary>
		public void Draw(ToolManager manager)
		{
			if (m_rectangle == null)
				return;
			ToolGraphics g = manager.ToolGraphics;
			RectangleF r = m_rectangle.Rectangle;
			// The frame is drawn in half-transparent black, one unit wide.
			g.DrawRectangle(new Pen(Color.FromArgb(150, Color.Black), 1), r.X, r.Y, r.Width, r.Height);
			// Corner handles are left out while a new box is being drawn.
			if (m_operation == OPERATION.DRAW)
				return;
			PointF[] corners = new PointF[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
			foreach (PointF c in corners)
				manager.ControlPointHelper.DrawPoint(c.X, c.Y, Color.Yellow, false, false);
		}
	}
}
