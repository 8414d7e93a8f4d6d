using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Action for unlocking the selected points.
	/// </summary>
	public class UnlockPointsAction
	{
		/// <summary>
		/// Performs the action.
		/// </summary>
		public static void UnlockPoints(IStickman app)
		{
			// Only the control points tool holds a point selection, so any other tool leaves the
			// call without effect.
			if (app.ToolManager.Tool is ControlPointsTool)
			{
                ControlPointsTool controlTool = (ControlPointsTool)
                    app.ToolManager.Tool;

                controlTool.UnlockPoints();

				// Redraw so the unlocked points show their new state at once.
				app.RefreshGraphics();
			}
		}
	}
}
