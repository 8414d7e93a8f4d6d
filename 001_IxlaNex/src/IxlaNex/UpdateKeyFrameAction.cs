/*
 * Overwrites the key frame at the app's selected frame for the current tool and selected path,
 * then redraws that frame in the frame control.
 */
namespace IxlaNex
{
    public class UpdateKeyFrameAction
    {
        public static void UpdateKeyFrame(IStickman app)
        {
            StickmanDocument document = app.StickmanDocument;
            TimeSlider timeSlider = app.TimeSlider;
            int selectedFrame = app.SelectedFrame;
            STICKMAN_TOOL_TYPE toolType = app.ToolType;
            string selectedPath = app.SelectedPath;
            IFrameManager manager = app.StickmanDocument.FrameManager(toolType, selectedPath, true);

            // Other tool types write back the manager's own value at that frame, while control
            // points and switches take the toolbar selection instead.
            IVariable state = manager.VariableAt(selectedFrame);
            if (toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
            {
                state = new ControlPointStateCollection(app.StickmanToolbar.PointControl.SelectedPointsControl);
            }
            else if (toolType == STICKMAN_TOOL_TYPE.SWITCH)
            {
                state = app.StickmanToolbar.SwitchControl.SelectedSwitchCollection.Switch;
            }
            manager.UpdateKeyFrame(selectedFrame, state);
            app.FrameControl.RefreshFrame(selectedFrame);
        }
    }
}
