/*
 * Brings the timeline area in line with the current tool. The switch-timeline button is enabled
 * for the control point, switch and camera tools. One of the three frame panels or the slider
 * (with its offset control) is shown, depending on the tool and the form's frame-panel toggle. The
 * volume panel appears for the volume tool when a sound is selected. The slider's key frames are
 * then pointed at the frame manager for the current selection, or set to null when there is none,
 * and the active tool panel is refreshed.
 */
using System;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class SelectedKeyFramesController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public SelectedKeyFramesController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      String selectedFigure = m_form.SelectedFigure;
      STICKMAN_TOOL_TYPE toolType = m_form.ToolType;
      ParentControl parentControl = m_form.parentControl;
      AnimationInfoControl animationInfo = m_form.AnimationInfoControl;
      StickmanDocument stickmanDocument = m_form.StickmanDocument;

      bool showFrameControl = m_form.ShowFrameControl;

      System.Windows.Forms.Button switchTimelineButton = m_form.SwitchTimelineButton;
      // Only the tools that have their own frame panel can switch the timeline.
      if( toolType == STICKMAN_TOOL_TYPE.CONTROL_POINT
         || toolType == STICKMAN_TOOL_TYPE.SWITCH
         || toolType == STICKMAN_TOOL_TYPE.CAMERA )

        switchTimelineButton.Enabled = true;
      else
        switchTimelineButton.Enabled = false;

      ControlPointsFrameControl controlPointControl = m_form.ControlPointsFrameControl;
      SwitchFrameControl switchControl = m_form.SwitchFrameControl;
      CameraFrameControl cameraControl = m_form.CameraFrameControl;
      TimeSlider slider = m_form.slider;
      OffsetControl offsetControl = m_form.OffsetControl;
      DrawOrderGraphControl drawOrderGraphControl = m_form.drawOrderGraphControl;
      FiguresListControl figureControl = m_form.FiguresListControl;

      PointControl pointControl = m_form.pointControl;
      SwitchControl switchTool = m_form.switchControl;
      CameraControl cameraTool = m_form.cameraControl;

      SoundListControl soundListControl = m_form.SoundListControl;
      VolumeControl volumeControl = m_form.VolumeControl;

      bool cpCondition = showFrameControl && toolType == STICKMAN_TOOL_TYPE.CONTROL_POINT;
      bool switchCondition = showFrameControl && toolType == STICKMAN_TOOL_TYPE.SWITCH;
      bool cameraCondition = showFrameControl && toolType == STICKMAN_TOOL_TYPE.CAMERA;
      // The slider shows whenever none of the three frame panels does, so exactly one of the four
      // is meant to be visible. For example, toggle on with CAMERA gives cameraCondition true and
      // sliderCondition false; toggle on with MOVE leaves all three false, so the slider shows.
      bool sliderCondition = !cpCondition && !switchCondition && !cameraCondition;
      bool volumeCondition = toolType == STICKMAN_TOOL_TYPE.VOLUME && m_form.SelectedSound != null;

      // Each panel's Visible is written only when it differs from the wanted value.
      if(controlPointControl.Visible != cpCondition)
        controlPointControl.Visible = cpCondition;

      if(switchControl.Visible != switchCondition)
        switchControl.Visible = switchCondition;

      if(cameraControl.Visible != cameraCondition)
        cameraControl.Visible = cameraCondition;

      // The offset control is set only inside this check, so it changes visibility together with
      // the slider.
      if(slider.Visible != sliderCondition)
      {
        slider.Visible = sliderCondition;
        offsetControl.Visible = sliderCondition;
      }

      if(volumeControl.Visible != volumeCondition)
        volumeControl.Visible = volumeCondition;

      drawOrderGraphControl.Visible = true;

      // Both tool pickers are hidden first; the matching branch below shows the one it needs.
      pointControl.Visible = false;
      switchTool.Visible =  false;


      if(toolType == STICKMAN_TOOL_TYPE.CONTROL_POINT)
      {
        String selectedControlPointPath = m_form.SelectedControlPointPath;
        if(selectedControlPointPath != null)
        {
          ControlPointFrameManager controlPointFrameManager = (ControlPointFrameManager)stickmanDocument.ControlPointFrameManagers[selectedControlPointPath];
          if(controlPointFrameManager != null)
            slider.KeyFrames = controlPointFrameManager.KeyFrames;
          else
            slider.KeyFrames = null;
        }
        else
        {
          slider.KeyFrames = null;
        }

        pointControl.Visible = true;
        controlPointControl.SelectedFigure = m_form.SelectedFigure;
        // The point picker's Path becomes the panel's selected collection; RefreshData reloads the
        // panel before Refresh repaints it.
        controlPointControl.SelectedControlPointsCollection = pointControl.Path;

        controlPointControl.RefreshData();
        controlPointControl.Refresh();
      }
      else if(toolType == STICKMAN_TOOL_TYPE.SWITCH)
      {
        String selectedSwitchPath = m_form.SelectedSwitchPath;
        if(selectedSwitchPath != null)
        {
          SwitchFrameManager switchFrameManager = (SwitchFrameManager)stickmanDocument.SwitchFrameManagers[selectedSwitchPath];
          if(switchFrameManager != null)
            slider.KeyFrames = switchFrameManager.KeyFrames;
          else
            slider.KeyFrames = null;
        }
        else
        {
          slider.KeyFrames = null;
        }

        switchTool.Visible =  true;

        // Unlike the control point branch, the switch panel is updated only while it is visible.
        if(switchControl.Visible)
        {
          switchControl.SelectedFigure = selectedFigure;
          switchControl.SelectedSwitchCollection = switchTool.Path;
          switchControl.RefreshData();
          switchControl.Refresh();
        }
      }
      else if(toolType == STICKMAN_TOOL_TYPE.MOVE || toolType == STICKMAN_TOOL_TYPE.PATH)
      {
        if(selectedFigure != null)
        {
          // Matrix frame managers are keyed by the figure name itself.
          String selectedMatrixPath = selectedFigure;
          MatrixFrameManager matrixFrameManager = (MatrixFrameManager)stickmanDocument.MatrixFrameManagers[selectedMatrixPath];
          if(matrixFrameManager != null)
            slider.KeyFrames = matrixFrameManager.KeyFrames;
          else
            slider.KeyFrames = null;
        }
        else
        {
          slider.KeyFrames = null;
        }
      }

      else if(toolType == STICKMAN_TOOL_TYPE.CAMERA)
      {
        String camera = cameraTool.SelectedCamera;
        if(camera == null)
          slider.KeyFrames = null;
        else
        {
          // A selected camera without a manager gets a new one, built with 720 and 576 and stored
          // under the camera name, so the slider always receives key frames for a selected camera.
          CameraFrameManager cameraFrameManager = (CameraFrameManager)stickmanDocument.CameraFrameManagers[camera];
          if(cameraFrameManager == null)
          {
            cameraFrameManager = new CameraFrameManager(720, 576);
            stickmanDocument.CameraFrameManagers[camera] = cameraFrameManager;
          }
          slider.KeyFrames = cameraFrameManager.KeyFrames;
        }

        // Runs even when no camera is selected, passing null on to the camera panel.
        cameraControl.SelectedCamera = cameraTool.SelectedCamera;
        cameraControl.RefreshData();
        cameraControl.Refresh();
      }
      else if(toolType == STICKMAN_TOOL_TYPE.SOUND)
      {
        // The sound tool shows the speaker key frames and the volume tool the volume key frames of
        // the same manager. The lookup is cast and used without a null check, so a selected sound
        // is expected to have an entry in SoundFrameManagers.
        if(m_form.SelectedSound == null)
          slider.KeyFrames = null;
        else
          slider.KeyFrames = ((SoundFrameManager)stickmanDocument.SoundFrameManagers[m_form.SelectedSound]).SpeakerKeyFrames;
      }
      else if(toolType == STICKMAN_TOOL_TYPE.VOLUME)
      {
        if(m_form.SelectedSound == null)
          slider.KeyFrames = null;
        else
          slider.KeyFrames = ((SoundFrameManager)stickmanDocument.SoundFrameManagers[m_form.SelectedSound]).VolumeKeyFrames;
      }
      else
      {
        // Any other tool leaves the slider without key frames.
        slider.KeyFrames = null;
      }

    }
  }
}
