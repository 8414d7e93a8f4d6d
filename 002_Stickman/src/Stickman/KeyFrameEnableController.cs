/*
 * Recomputes, on each refresh, whether the form's delete keyframe, add keyframe and next frame
 * buttons are enabled. It works from the selected frame, the active tool, the current selections
 * and the slider's key frames.
 */
using RefreshLib;
using IxlaNex;
using Stickman;

// Aktiverer/deaktiverer sletteKeyframe og nextFrame-knappene
namespace Stickman
{
	public class KeyFrameEnableController : IRefreshController
	{
		private Stickman.StickmanForm m_form;

		public KeyFrameEnableController(StickmanForm form)
		{
			m_form = form;
		}

		public void Refresh()
		{
		    int frame = m_form.SelectedFrame;
		    StickmanForm form = m_form;

			// Delete needs a key frame exactly at the selected frame; with no key frame collection
			// it stays disabled.
			bool deleteButtonEnable = (form.slider.KeyFrames != null) && (form.slider.KeyFrames.KeyFrameAt( frame ) != null);

			m_form.m_deleteKeyframeButton.Enabled = deleteButtonEnable;

            STICKMAN_TOOL_TYPE toolType  = m_form.ToolType;

			// Each of these flags holds only when its tool is active and has a target selected.
			bool cpToolDelete = form.SelectedControlPointPath != null && toolType == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_CONTROL_POINTS && form.pointControl.SelectedPointsControl != null && form.pointControl.SelectedPointsControl.GetPoints().Length > 0;
			bool switchToolDelete = form.SelectedSwitchPath != null && toolType == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_SWITCH && form.switchControl.SelectedSwitchCollection != null && form.switchControl.SelectedSwitchCollection.Switch != null;
			bool camToolDelete = toolType == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_RENDER_CAMERA && form.cameraControl.SelectedCamera != null;
			bool addFigure = toolType  == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_ADD_FIGURE && form.SelectedFigure != null;
			bool playSound = toolType  == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_PLAY_SOUND && form.SelectedSound != null;
			bool removeSound = toolType == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_REMOVE_SOUND && form.SelectedSound != null;

			KeyFrameControl keys = form.slider.KeyFrames;

			KeyFrame keyFrame = keys == null ? null : keys.KeyFrameAt( frame );
			KeyFrame nextKeyFrame = keys == null ? null : keys.NextFrameAt( frame );


			// infront needs a key frame here, followed by no next one, one at the same time, or a
			// gap above one frame. Key frames at 4 and 5 give false; key frames at 4 and 7 give
			// true.
			bool infront = keys != null && keyFrame != null && ((nextKeyFrame == null || nextKeyFrame.Time - keyFrame.Time == 0) || (nextKeyFrame.Time - keyFrame.Time > 1));
			bool showFrameControll = form.ShowFrameControl;


			bool deleteFigureMode = toolType  == STICKMAN_TOOL_TYPE.STICKMAN_TOOL_DELETE_FIGURE && form.SelectedFigure != null;

			// Add is allowed for an editing tool when frame control is shown and there is room
			// after the current key frame, or for any tool with a target when no key frame sits
			// here.
			form.m_addKeyframeButton.Enabled = (showFrameControll && infront && (cpToolDelete || switchToolDelete || camToolDelete)) || (!deleteButtonEnable && (cpToolDelete || switchToolDelete || camToolDelete || addFigure || deleteFigureMode || playSound || removeSound));
			// Next frame is blocked only for the point, switch and camera tools, and only when
			// frame control is shown and no later key frame exists.
			form.m_nextFrameButton.Enabled = (toolType != STICKMAN_TOOL_TYPE.STICKMAN_TOOL_CONTROL_POINTS && toolType != STICKMAN_TOOL_TYPE.STICKMAN_TOOL_SWITCH && toolType != STICKMAN_TOOL_TYPE.STICKMAN_TOOL_RENDER_CAMERA) || !showFrameControll || nextKeyFrame != null;
		}
	}
}
