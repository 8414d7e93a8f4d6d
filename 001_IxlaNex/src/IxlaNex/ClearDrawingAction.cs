/*
 * Clears the canvas under the current tool and keys the result. Copies from before and after the
 * clear go into a ChangeVariableSubUndo, and AddKeyFrame adds the key to the same list and pushes
 * it.
 */
using UndoHandling;

namespace IxlaNex
{
  public class ClearDrawingAction
  {
    public static void ClearDrawing(IStickman app)
    {
          
      InfinityCanvas canvas = app.ToolManager.Manipulated as InfinityCanvas;
      
      if(app.TimeSlider.KeyFrames != null && canvas != null)
      {
      
        UndoSubUndoListAction undoAction = new UndoSubUndoListAction("Clear Drawing");
        
        IVariable orig = canvas.Copy();
        canvas.Clear();
        undoAction.AddSubUndo(new ChangeVariableSubUndo(app, orig, canvas.Copy()));
        new UndoActionEventArgs(undoAction);
        AddKeyFrameAction.AddKeyFrame(app, undoAction, false);
      }
    }
  }
}
