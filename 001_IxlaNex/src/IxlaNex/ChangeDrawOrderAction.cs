/*
 * Moves a figure after a container in the draw order, starting at the selected frame, as an
 * undoable move operation. It then removes move operations the graph reports as unnecessary.
 */
using UndoHandling;
using static IxlaNex.DrawOrderGraph;

namespace IxlaNex
{
	
	public class ChangeDrawOrderAction
	{
		public static void ChangeDrawOrderActionInside(IStickman app, string figure, string container)
		{
			MoveOperation m = new MoveOperation(app.SelectedFrame, 
			                                    MoveOperation.MOVE_TYPE.AFTER, figure, container);
			
			// The copied base, with the operations applied from frame 0 to the selected frame,
			// gives the order at that frame without changing the graph. A move that already holds
			// or that conflicts is dropped with no undo step.
			DrawOrderState newBase = app.StickmanDocument.DrawOrderGraph.Base.Copy();
			newBase.PerformMoveOperations(app.StickmanDocument.DrawOrderGraph.MoveOperations, 
			                              0, app.SelectedFrame);
			if(m.IsTrue(newBase) || m.Conflicts(newBase))
			{
				return;
			}
			

      UndoAddDrawMoveOperationAction undoAdd = new UndoAddDrawMoveOperationAction(app);
      undoAdd.Item = m.Item;
      undoAdd.MoveType = Language.Common.INSIDE;
      undoAdd.Relation = m.Relation;
      undoAdd.AddedMoveOperation = m;

			app.StickmanDocument.DrawOrderGraph.AddOperation(m);
			
			
			
			// Each removed operation is also stored in the undo action, so undo can put it back.
			MoveOperation[] rMoveOperations = 
			    app.StickmanDocument.DrawOrderGraph.GetUnecessaryMoveOperations();
			foreach(MoveOperation rm in rMoveOperations)
			{
				app.StickmanDocument.DrawOrderGraph.MoveOperations.Remove(rm);
				undoAdd.RemoveMoveOperations.Add(rm);
			}
			
      app.UndoManager.AddUndo(undoAdd);

			
			app.RefreshDrawOperation();
			app.RefreshSelectedKeyFrames();
		}
	}
}
