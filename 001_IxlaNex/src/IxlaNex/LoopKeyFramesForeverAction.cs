/*
 * Toggles the loop-forever flag of the selected frame manager through a StickmanHelper and
 * registers the change as an undo entry; nothing happens when no manager is selected.
 */
using System.Windows.Forms;
using UndoHandling;

namespace IxlaNex
{
    public class LoopKeyFramesForeverAction
    {
        public static void LoopKeyFramesForever(IStickman app)
        {
            IFrameManager manager = app.SelectedFrameManager;
            if (manager == null)
                return;
			
			UndoSubUndoListAction undoAction
                = new UndoSubUndoListAction("Loop Key Frames Forever");
				
			StickmanHelper helper = new StickmanHelper(app, undoAction);
			helper.LoopKeyFramesForever(manager, !manager.LoopKeyFramesForever);
			
			helper.Refresh();
			
			app.UndoManager.AddUndo(undoAction);
        }
    }
}
