using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using HelpLib;

namespace IxlaNex
{
	public delegate void RequestDrawingEventHandler(object sender, EventArgs evt);

	/// <summary>
	/// The mouse tools are either operating design time or run time
	/// All the event handling and drawing must be handled by the tool
	/// </summary>
	public interface ITool
	{
		/// <summary>
		/// Coordinates are already converted to document space by the ToolManager.
		/// </summary>
		void MouseDown(ToolManager manager, float x, float y, MouseButtons button);
		void MouseMove(ToolManager manager, float x, float y);
		void MouseUp(ToolManager manager, MouseButtons button);
		void KeyDown(ToolManager manager, Keys key);
		void KeyUp(ToolManager manager, Keys key);
		void Draw(ToolManager manager);

		Cursor Cursor{get;set;}
		object Manipulated {get;}

		event ChangedEventHandler Changed;
		event RequestDrawingEventHandler RequestDrawing;
		/// <summary>
		/// True while a drag or edit is in progress; the manager should not switch tools during it.
		/// </summary>
		bool IsDoingSomething {get;}
		ToolModeManager ToolModeManager {get;}

		IObjectBrowserData ObjectBrowserData();

		/// <summary>
		/// Returns whether the selection tool may take over clicks while this tool is active.
		/// </summary>
		bool AllowSelection(ToolManager manager);
		// The title of the tool. How cool.
		string Title {get;} 
	}

	/// <summary>
	/// How the mouse handler may work. Makes sense?
	/// </summary>
	public enum OPERATION
	{
		NONE,
		DRAG,
		EXPAND,
		MOVE_POINT,
		ADD_POINT,
		ROTATE,
		SELECT,
		DRAW
	};

	/// <summary>
	/// A generic hit test interface
	/// </summary>
	public interface ITestHit
	{
		/// <summary>
		/// exitTest is set to true to stop the search once a hit is found; returns null when
		/// nothing is hit.
		/// </summary>
		IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc);
	}

}
