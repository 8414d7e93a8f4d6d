/*
 * Adds a key frame for the current tool and path. The key goes at the selected frame, or one key
 * space after the last key when frameControl is set. The change is gathered in an
 * UndoSubUndoListAction, which is then pushed to the undo manager.
 */
using UndoHandling;

namespace IxlaNex
{
	
	public class AddKeyFrameAction
	{
		public static void AddKeyFrame(IStickman app, bool frameControl)
		{
			AddKeyFrame(app, new UndoSubUndoListAction(Language.Stickman.ADD_KEY), frameControl);
		}
		
		public static void AddKeyFrame(IStickman app, 
		                               UndoSubUndoListAction undoParentAction, bool frameControl)
		{
			// Without key frames on the time slider there is nothing to key, so the method returns
			// before any undo step exists.
			if(app.TimeSlider.KeyFrames == null)
			{
			  return;
			}
			
			UndoSubUndoListAction undoAction = undoParentAction;
      // A null parent list is replaced by a new list of its own.
      if(undoAction == null)
      {
        undoAction = new UndoSubUndoListAction("Add Key Frame");
      }
      		
			StickmanHelper helper = new StickmanHelper(app, undoAction);
			
			STICKMAN_TOOL_TYPE toolType = app.ToolType;
			string path = app.SelectedPath;
			
			IFrameManager frameManager = app.StickmanDocument.FrameManager(toolType, path, true);
			
			int frame = app.SelectedFrame;
			
			IVariable variable = frameManager.VariableAt(frame);
			
			// The control-point and switch tools key the toolbar's current selection instead of
			// the frame manager's stored value.
			if(toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				variable = 
					new ControlPointStateCollection(
						app.StickmanToolbar.PointControl.SelectedPointsControl);
			}
			else if(toolType == STICKMAN_TOOL_TYPE.SWITCH)
			{
				variable = app.StickmanToolbar.SwitchControl.SelectedSwitchCollection.Switch;
			}
				
			if(frameControl)
			{
				KeyFrame kf = frameManager.KeyFrames.LastKeyFrame();
				if(kf == null)
				{
					frame = 0;
				}
				else
				{
				  // For example, a last key at frame 20 with a DefaultKeySpace of 10 keys frame
				  // 30. A manager with no keys keys frame 0.
				  frame = kf.Time + frameManager.DefaultKeySpace;
				}
			}
			
			// ADD KEYS TO MANAGER	
			helper.AddKeyFrame(frame, variable, frameManager);
			
			// SELECT FRAME
			helper.SelectFrame(frame);
			
			// REFRESH TIME SLIDER
			helper.Refresh();
			
      app.UndoManager.AddUndo(undoAction);
    }
  }
}
