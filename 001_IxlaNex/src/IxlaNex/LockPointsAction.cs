/*
 * Locks the selected control points when the control-point tool is active; with any other tool it
 * does nothing.
 */
namespace IxlaNex
{
	/// <summary>
	/// Summary description for LockPointsAction.
	/// </summary>
	public class LockPointsAction
	{
		public static void LockSelectedPoints(IStickman app)
		{
			if (app.ToolManager.Tool is ControlPointsTool)
			{
				ControlPointsTool tool=(ControlPointsTool)app.ToolManager.Tool;
				tool.LockSelectedPoints();
				app.RefreshGraphics();
			}
		}
	}
}
