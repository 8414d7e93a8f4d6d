/*
 * Writes the current tool's edited value into the key at the selected frame. The frame manager is
 * chosen from the current selection: the control point path, the switch path, the selected camera,
 * the figure name for move, or the selected sound for volume. Managers are looked up, never
 * created here. For control points and switches, nothing is written unless a manager already
 * exists; other tool types and a missing selection change nothing.
 */
using System;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class UpdateKeyFrameController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public UpdateKeyFrameController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      StickmanDocument stickmanDocument = m_form.StickmanDocument;
      TimeSlider timeSlider = m_form.slider;
      int frame = m_form.SelectedFrame;

      STICKMAN_TOOL_TYPE selectedToolType = m_form.ToolType;
      if(selectedToolType == STICKMAN_TOOL_TYPE.CONTROL_POINT)
      {
        String path = m_form.SelectedControlPointPath;
        if(path != null)
        {
          // The figure name is the path up to the first backslash; for "fig\arm\hand" it is "fig".
          // A path without a backslash makes IndexOf return -1 and Substring throw.
          String figureName = path.Substring(0, path.IndexOf('\\'));
          QuarinoDocument doc = ((StickmanListItem)stickmanDocument.StickmanListItems[figureName]).Doc;
          if(stickmanDocument.ControlPointFrameManagers.Contains(path))
          {
            ControlPointFrameManager cpfm = (ControlPointFrameManager)stickmanDocument.ControlPointFrameManagers[path];
            // Writes this frame's key from the point picker's selected points, using the figure's
            // document.
            cpfm.UpdateKeyFrame(frame, m_form.pointControl.SelectedPointsControl, doc);
          }
        }
      }
      else if(selectedToolType == STICKMAN_TOOL_TYPE.SWITCH)
      {
        String path = m_form.SelectedSwitchPath;
        // Also requires the switch picker's collection to hold a Switch. The value written is the
        // tool manager's manipulated object taken as a SwitchElement, which is null if it has
        // another type.
        if(path != null && m_form.switchControl.SelectedSwitchCollection.Switch != null)
        {
          if(stickmanDocument.SwitchFrameManagers.Contains(path))
          {
            SwitchFrameManager sfm = (SwitchFrameManager)stickmanDocument.SwitchFrameManagers[path];
            sfm.UpdateKeyFrame(frame, (m_form.ToolManager.Manipulated as SwitchElement));
          }
        }
      }
      else if(selectedToolType == STICKMAN_TOOL_TYPE.CAMERA)
      {
        if(m_form.cameraControl.SelectedCamera != null)
        {
          // The camera's manager is cast straight from the lookup, relying on the one the camera
          // tool creates when it starts.
          CameraFrameManager cfm = (CameraFrameManager)stickmanDocument.CameraFrameManagers[m_form.cameraControl.SelectedCamera];
          MatrixElement f = new MatrixElement();
          f = cfm.CameraAt(frame);
          KeyFrame k = cfm.CreateKeyFrame( f, frame);
          // The manipulated object, taken as a MatrixElement, becomes this frame's camera key.
          cfm.UpdateKeyFrame(frame, (m_form.ToolManager.Manipulated as MatrixElement));
        }
      }
      else if(selectedToolType == STICKMAN_TOOL_TYPE.MOVE)
      {
        String selectedMatrixPath = m_form.SelectedFigure;
        if(selectedMatrixPath != null)
        {
          // Relies on the manager the move tool creates when it starts; the value written is the
          // manipulated object as a MatrixElement.
          MatrixFrameManager matrixFrameManager = (MatrixFrameManager)stickmanDocument.MatrixFrameManagers[selectedMatrixPath];
          KeyFrame matrixKeyFrame = matrixFrameManager.KeyFrames[frame];
          matrixFrameManager.UpdateKeyFrame(frame, (m_form.ToolManager.Manipulated as MatrixElement));
        }
      }
      else if(selectedToolType == STICKMAN_TOOL_TYPE.VOLUME)
      {
        String selectedSound = m_form.SelectedSound;
        if(selectedSound != null)
        {
          SoundFrameManager soundFrameManager = (SoundFrameManager)stickmanDocument.SoundFrameManagers[selectedSound];
          // No frame is passed. The manager gets only the volume panel's key, which the volume
          // tool loaded for this frame when it started.
          soundFrameManager.UpdateVolumeKey(m_form.VolumeControl.VolumeKey);
        }
      }
    }
    /// <summary>
    /// Always returns null.
    /// </summary>
    public RefreshLib.IView GetView()
    {
      return null;
    }
  }
}
