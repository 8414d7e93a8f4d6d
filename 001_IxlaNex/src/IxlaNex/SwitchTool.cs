using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	/// <summary>
	/// Changes which sub node a switch shows: left click shows the next one, right click the one
	/// before, Shift and a click the first, and a digit key 0-9 that index. Each change is one undo
	/// action. The index is drawn at the switch's origin.
	/// </summary>
	public class SwitchTool : ITool
	{
		public event ChangedEventHandler Changed;
		public event RequestDrawingEventHandler RequestDrawing;

		private QuarinoDocument m_doc;
		private SwitchCollection m_switchCollection;
		private SwitchElement m_switch;
		private Cursor m_cursor = Cursors.Hand;
		private Font m_font = new Font("Verdana", 10f, FontStyle.Bold);

		public SwitchTool(QuarinoDocument doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// The collection whose switch the tool changes; its matrices place the index label.
		/// </summary>
		public SwitchCollection SwitchCollection
		{
			get { return m_switchCollection; }
			set
			{
				m_switchCollection = value;
				m_switch = value == null ? null : value.Switch;
			}
		}

		/// <summary>
		/// The switch the tool changes, also when it is given without its collection.
		/// </summary>
		public SwitchElement Switch
		{
			get { return m_switch; }
			set { m_switch = value; }
		}

		public Cursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		public object Manipulated
		{
			get { return Switch; }
		}

		public bool IsDoingSomething
		{
			get { return false; }
		}

		public ToolModeManager ToolModeManager
		{
			get { return null; }
		}

		public string Title
		{
			get { return "Switch Tool"; }
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new SwitchToolObjectBrowserData();
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		/// <summary>
		/// Shows index on the switch and raises one undo action for the change.
		/// </summary>
		private void SetShowIndex(ToolManager manager, int index)
		{
			SwitchElement element = Switch;
			if (element == null || element.ShowIndex == index)
				return;
			SwitchElement oldValue = (SwitchElement)element.Copy();
			element.ShowIndex = index;
			UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.CHANGE_SWITCH + " '" + element.Name + "'");
			undo.AddSubUndo(new ChangeVariableSubUndo(manager.App, oldValue, element.Copy()));
			undo.AddSubAction(new RefreshGraphicsSubAction(manager.App));
			if (Changed != null)
				Changed(this, new UndoActionEventArgs(undo));
			if (RequestDrawing != null)
				RequestDrawing(this, new EventArgs());
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			SwitchElement element = Switch;
			if (element == null)
				return;
			if (manager.InputHelper.IsShiftDown)
				SetShowIndex(manager, 0);
			else if (button == MouseButtons.Left)
				SetShowIndex(manager, element.ShowIndex + 1);
			else if (button == MouseButtons.Right)
				SetShowIndex(manager, element.ShowIndex - 1);
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
			if (key >= Keys.D0 && key <= Keys.D9)
				SetShowIndex(manager, key - Keys.D0);
			else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
				SetShowIndex(manager, key - Keys.NumPad0);
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		public void Draw(ToolManager manager)
		{
			SwitchElement element = Switch;
			if (element == null)
				return;
			PointF[] origin = new PointF[] { new PointF(0, 0) };
			if (m_switchCollection != null)
				m_switchCollection.ComputeMatrix().TransformPoints(origin);
			ToolGraphics g = manager.ToolGraphics;
			string text = element.ShowIndex.ToString();
			g.FillEllipse(new QuarinoSolidBrush(Color.FromArgb(180, Color.Black)), origin[0].X - 12, origin[0].Y - 12, 24, 24);
			g.DrawCenteredString(text, m_font, new QuarinoSolidBrush(Color.White), new RectangleF(origin[0].X - 12, origin[0].Y - 8, 24, 16));
		}
	}
}
