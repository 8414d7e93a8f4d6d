/*
 * Tool that only watches for the start of a drag. MouseDown records the press point. MouseMove,
 * once the left button is held and the pointer has moved more than 5 units from that point in
 * control coordinates, ends this tool and switches the application to the matrix tool. The tool
 * draws nothing, never reports that it is busy and always refuses selection.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;

using IxlaNex;
using SvgLib;

using HelpLib;
using Quarino;
using SvenLib;

namespace IxlaNex.Win32
{
	public class SelectTool : ITool
	{
		public SelectTool(IStickman form)
		{
			m_form = form;
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new SelectToolObjectBrowserData();
		}


		public ToolModeManager ToolModeManager
		{
			get
			{
				return null;
			}
		}


		public Color Color
		{
			get
			{
				return m_color;
			}
			set
			{
				m_color = value;
			}
		}
		public Cursor Cursor
		{
			get
			{
				return Cursors.Default;
			}
			set
			{
			}
		}
		public bool IsDoingSomething
		{
			get
			{
				return false;
			}
		}
		public event ChangedEventHandler Changed;

		public void Draw(ToolManager manager)
		{
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		public object Manipulated
		{
			get
			{
				return m_form;
			}
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			m_mouseDownPos = new PointF(x, y);
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
		}

		Color m_color;
		IStickman m_form;
		PointF m_mouseDownPos;

		

		// Delegates

		public delegate void DocChangedEventHandler(object sender, UndoActionEventArgs evt);		
		public delegate void RequestDrawingEventHandler(object sender, EventArgs evt);
		
		public event IxlaNex.RequestDrawingEventHandler RequestDrawing;

		public void MouseMove(ToolManager manager, float x, float y)
		{
			PointF cur = new PointF(x, y);
			// IsEmpty is true for (0,0), so nothing switches before the first press, and nothing
			// switches after a press exactly at the origin either.
			if (!m_mouseDownPos.IsEmpty && manager.InputHelper.IsLeftMouseDown &&
				Vecmath.Length(Vecmath.Subtract(manager.PointToControl(cur), manager.PointToControl(m_mouseDownPos))) > 5)
			{
				// The cast assumes the manager's App is the stickman form; EndTool runs before the
				// tool type is changed.
				IStickman stickman = (IStickman) manager.App;
				manager.EndTool();
				stickman.ToolType = STICKMAN_TOOL_TYPE.MATRIX;
			}
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		public string Title
		{
			get
			{
				return "Select Tool";
			}
		}
	}
}
