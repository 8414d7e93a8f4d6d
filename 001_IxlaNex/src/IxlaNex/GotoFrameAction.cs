/*
 * Changes the selected frame through the helper so the change becomes an undoable step, then
 * refreshes.
 */
namespace IxlaNex
{
	/// <summary>
	/// Summary description for GotoFrameAction.
	/// </summary>
	public class GotoFrameAction
	{
		public static void GotoFrame(IStickman app,int frame)
		{
			UndoSubUndoListAction undo=new UndoSubUndoListAction(Language.Stickman.CHANGE_SELECTED_FRAME);
			StickmanHelper helper=new StickmanHelper(app,undo);
			helper.SelectFrame(frame);
			helper.Refresh();
			app.UndoManager.AddUndo(undo);
		}
	}
}
