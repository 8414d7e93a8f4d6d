/*
 * Removes the time slider's key at the selected frame and moves the selection to the previous key,
 * or else to the next key. The document and the frame control are then resynced, and an undo step
 * records the new selected frame.
 */
using UndoHandling;

namespace IxlaNex
{
	
	public class DeleteKeyFrameAction
	{
		public static void DeleteSelectedKeyFrame(IStickman app)
		{
			TimeSlider timeSlider = app.TimeSlider; 
			if(timeSlider.KeyFrames != null)
			{
				KeyFrame keyFrame = timeSlider.KeyFrames.KeyFrameAt(app.SelectedFrame);
				// With no key at the selected frame, nothing is removed and no undo step is added.
				if(keyFrame == null)
				{
					return;
				}
				timeSlider.KeyFrames.RemoveKeyFrame(keyFrame);
				
				string path = app.SelectedPath;
				STICKMAN_TOOL_TYPE toolType = app.ToolType;
				
				IFrameManager frameManager = app.StickmanDocument.FrameManager(toolType, path, true);
				
				frameManager.EndTempKey();
				
				// If there is neither a previous nor a next key, the selected frame stays where it
				// is.
				KeyFrame previousKeyFrame = timeSlider.KeyFrames.PrevFrameAt(app.SelectedFrame);
				KeyFrame nextKeyFrame;
				if(previousKeyFrame != null)
				{
					app.SelectedFrame = previousKeyFrame.Time;
				}
				else
				{
					nextKeyFrame = timeSlider.KeyFrames.NextFrameAt(app.SelectedFrame);
					if(nextKeyFrame != null)
					{
						app.SelectedFrame = nextKeyFrame.Time;
					}
				}
								
				// COPY FROM MANAGER TO CONTROL IN SELECTED AND SETFRAME IN DOC
				app.StickmanDocument.SetFrame(app.SelectedFrame);
				// REFRESH COLLECTION BUT NOT THE DOC
				app.FrameControl.RefreshData(false);
				app.FrameControl.Refresh();
				app.SelectFrame(true);
				
				// The undo step gets the frame selected after the move, not the deleted key's own
				// time, which stays available through keyFrame.
				IUndoAction undoAddKeyFrameAction = new UndoDeleteKeyFrameAction(app, keyFrame, path, toolType, app.SelectedFrame);
				app.UndoManager.AddUndo(undoAddKeyFrameAction);
				
				app.RefreshSelectedTool();
				app.RefreshKeyFrameEnable();
			}
		}
	}
}
