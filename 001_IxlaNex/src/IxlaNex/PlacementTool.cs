/*
 * Supplies a placement tool whose single ToolModeManager is built once, in the static constructor,
 * and shared by every instance; the instance constructor only passes its arguments to the base
 * tool.
 */
using System.Windows.Forms;

namespace IxlaNex
{
	public class PlacementTool : MatrixDrawingTool
	{
		// -----------------------------------------------------------
		// PROPERTIES
		// -----------------------------------------------------------
		// Static

		private static ToolModeManager m_toolModeManager;
		/// <summary>
		/// Returns the static manager, so every PlacementTool gets the same manager object.
		/// </summary>
		public override ToolModeManager ToolModeManager
		{
			get{ return PlacementTool.m_toolModeManager; }
		}

		// -----------------------------------------------------------
		// PUBLIC Methods
		// -----------------------------------------------------------

		// Constructor
		public PlacementTool( QuarinoDocument doc, bool useObjectReference ) :
			base( doc, useObjectReference )
		{
		}
		
		// -----------------------------------------------------------
		// STATIC INITIALIZATION
		// -----------------------------------------------------------
		static PlacementTool()
		{
			// Nine labels: the five transform modes, then four drawing modes.
			string[] labels = new string[] { 
				MODE_MOVE, MODE_ROTATE, MODE_SCALE, 
				MODE_FLIP_X, MODE_FLIP_Y, 
				MODE_DRAW_CURVE, MODE_DRAW_OPEN_CURVE, MODE_DRAW_RECTANGLE, MODE_DRAW_ELLIPSE };

			string[] modes = new string[] { MODE_MOVE, MODE_ROTATE, MODE_SCALE, MODE_FLIP_X, MODE_FLIP_Y };

			// The icons are listed in the same order as modes, so MatrixRotate.ico sits beside
			// MODE_ROTATE.
			string[] icons = new string[]{"MatrixMove.ico", "MatrixRotate.ico", "MatrixScale.ico", "MatrixFlipX.ico", "MatrixFlipY.ico"};

			m_toolModeManager = new ToolModeManager( labels, modes, icons );
		}
	}
}
