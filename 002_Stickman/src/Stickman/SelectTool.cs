/*
 * Left-click tool that selects the figure under the pointer. MouseDown asks the document's
 * draw-order graph which figure lies at the clicked point in the form's selected frame and makes
 * it the form's selected figure. The other input handlers and Draw are empty, IsDoingSomething is
 * always false, and Manipulated returns the owning form.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using System.Windows.Forms;
using HelpLib;

namespace Stickman
{
	public class SelectTool : ITool
	{
		/// <summary>
		/// Owning form; it supplies the document and the selected frame, and receives the new
		/// selection.
		/// </summary>
		private StickmanForm m_form;
		private ChangedEventHandler m_changed;

		public SelectTool(StickmanForm form)
		{
			m_form = form;
		}

		#region ITool Members

		/// <summary>
		/// The help shows one left-mouse icon, since a click is the tool's only action.
		/// </summary>
		static private HelpIcon[] m_helpIcons = { new HelpIcon(HelpIcon.HELP_ICON.MOUSE_LEFT,Language.Quarino.CLICK)};
		public HelpIcon[] HelpIcons()
		{
			return m_helpIcons;
		}

		public ToolModeManager ToolModeManager
		{
			get
			{
				return null;
			}
		}


		private Color m_color = Color.Tomato;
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


		public int CurrentOperationIndex
		{
			get
			{
				return 0;
			}
		}

		public System.Windows.Forms.Cursor Cursor
		{
			get
			{
				return Cursors.Default;
			}
			set
			{

			}
		}

		/// <summary>
		/// A click completes right away and nothing carries over to later events, so the tool never
		/// reports a running operation.
		/// </summary>
		public bool IsDoingSomething
		{
			get
			{
				return false;
			}
		}
		public event ChangedEventHandler Changed
		{
			add
			{
				m_changed += value;
			}
			remove
			{
				m_changed -= value;
			}
		}

		public void Draw(ToolManager manager)
		{
		}

		public void KeyDown(ToolManager manager, System.Windows.Forms.Keys key)
		{
		}

		public void KeyUp(ToolManager manager, System.Windows.Forms.Keys key)
		{
		}

		public object Manipulated
		{
			get
			{
				return m_form;
			}
		}

		/// <summary>
		/// Coordinates are passed to SelectDoc unchanged, together with the form's selected frame.
		/// </summary>
		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			StickmanDocument doc = m_form.StickmanDocument;

			Matrix camMatrix = m_form.CurrentCamera(m_form.SelectedFrame);

			string selectDoc = doc.DrawOrderGraph.SelectDoc(m_form.SelectedFrame,
				new PointF(x, y));

			// A null result, meaning nothing under the point, leaves the current selection as it
			// is.
			if (selectDoc != null)
				m_form.SelectedFigure = selectDoc;


		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
		}

		private IxlaNex.RequestDrawingEventHandler m_RequestDrawing;
		public event IxlaNex.RequestDrawingEventHandler RequestDrawing
		{
			add
			{
				m_RequestDrawing += value;
			}
			remove
			{
				m_RequestDrawing -= value;
			}
		}

		public string[] Operations()
		{
			return null;
		}

		public void StartOperation(ToolManager manager, string operation)
		{
		}

		#endregion

		public delegate void DocChangedEventHandler(object sender,
			UndoActionEventArgs evt);
		public delegate void RequestDrawingEventHandler(object sender, EventArgs evt);
	}
}
