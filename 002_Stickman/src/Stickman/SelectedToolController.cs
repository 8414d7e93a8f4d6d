/*
 * On each refresh, moves the document to the selected frame and, unless a preview is running,
 * hands the tool manager the tool for the current tool type and selection. It then repaints the
 * render box unless painting is in progress. Tools that edit keyed values first make sure a frame
 * manager exists for the selection, creating and registering one if needed. Most then start a
 * temporary key at the current frame; the path tool ends it instead. For most tool types, a
 * missing selection means the manager gets no tool or its current tool is ended.
 */
using System;
using System.Windows.Forms;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  /// <summary>
  /// Resets selected tool with right arguments when selected change.
  /// </summary>
  public class SelectedToolController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public SelectedToolController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      int frame = m_form.SelectedFrame;
      StickmanDocument stickmanDocument = m_form.StickmanDocument;

      bool isPreviewing = m_form.IsPreviewing;
      STICKMAN_TOOL_TYPE selectedToolType = m_form.ToolType;

      KeyFrameCollection keyFrames = m_form.slider.KeyFrames;

      String selectedFigure = m_form.SelectedFigure;
      ControlPointCollection selectedControlPointsCollection =
        m_form.pointControl.SelectedPointsControl;

      ToolManager toolManager = m_form.ToolManager;

      SwitchCollection selectedSwitchCollection = m_form.switchControl.SelectedSwitchCollection;


      TimeSlider timeSlider = m_form.slider;
      MatrixElement designCamera = m_form.DesignCamera;

      Control renderBox = m_form.renderBox;

      string currentCamera = m_form.cameraControl.SelectedCamera;

      KeyManager keyManager = m_form.KeyManager;
      IColorTool oldColorTool = m_form.OldColorTool;

      bool isPainting = m_form.IsPainting;

      string selectedSound = m_form.SelectedSound;

      // The document is set to the frame before any tool reads its values at that frame.
      if(stickmanDocument != null)
        stickmanDocument.SetFrame(frame);

      // While previewing, no tool is started or ended; only the final repaint can run.
      if(!isPreviewing)
        if(selectedToolType == STICKMAN_TOOL_TYPE.CONTROL_POINT)
        {
          if(selectedFigure != null)
          {
            StickmanListItem item = (StickmanListItem)stickmanDocument.StickmanListItems[selectedFigure];
            ControlPointsTool controlPointsTool =
              new ControlPointsTool(item.Doc);
            controlPointsTool.ControlPoints =  selectedControlPointsCollection;
            // This manager is keyed by the selected control point path, not the figure name; a
            // path without one gets a new manager stored under it.
            ControlPointFrameManager controlPointFrameManager =
              (ControlPointFrameManager)stickmanDocument.ControlPointFrameManagers[m_form.SelectedControlPointPath];
            if(controlPointFrameManager == null)
            {
              controlPointFrameManager = new ControlPointFrameManager();
              stickmanDocument.ControlPointFrameManagers[m_form.SelectedControlPointPath] = controlPointFrameManager;
            }
            // A temporary key is started at this frame before the tool is handed to the manager.
            controlPointFrameManager.StartTempKey(frame);
            toolManager.StartTool(controlPointsTool);
            // Gives the render box keyboard focus after the tool starts, as the other branches do.
            m_form.renderBox.Focus();
          }
          else
            toolManager.StartTool(null);
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.SWITCH)
        {
          // The switch tool needs both a figure and a switch collection, and creates no frame
          // manager.
          if(selectedFigure != null && selectedSwitchCollection != null)
          {
            StickmanListItem item = (StickmanListItem)stickmanDocument.StickmanListItems[selectedFigure];
            SwitchTool tool = new SwitchTool(item.Doc);
            tool.SwitchCollection = selectedSwitchCollection;
            toolManager.StartTool(tool);
            m_form.renderBox.Focus();
          }
          else
            toolManager.StartTool(null);
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.MOVE)
        {
          if(selectedFigure != null)
          {
            StickmanListItem stickmanListItem = (StickmanListItem)stickmanDocument.StickmanListItems[selectedFigure];
            MatrixTool matrixTool = new MatrixTool(stickmanListItem.Doc, true);
            // Matrix managers are keyed by the list item's name. When one is created here, the
            // slider is pointed at its key frames at once.
            MatrixFrameManager matrixFrameManager = (MatrixFrameManager)stickmanDocument.MatrixFrameManagers[stickmanListItem.Name];
            if(matrixFrameManager == null)
            {
              matrixFrameManager = new MatrixFrameManager();
              stickmanDocument.MatrixFrameManagers[stickmanListItem.Name] = matrixFrameManager;
              timeSlider.KeyFrames = matrixFrameManager.KeyFrames;
            }
            matrixFrameManager.StartTempKey(frame);
            // The tool edits the matrix the manager yields for this frame.
            matrixTool.Matrix = matrixFrameManager.MatrixAt(frame);
            toolManager.StartTool(matrixTool);
            m_form.renderBox.Focus();
          }
          else
            toolManager.StartTool(null);
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.PATH)
        {
          if(selectedFigure != null)
          {
            StickmanListItem stickmanListItem = (StickmanListItem)stickmanDocument.StickmanListItems[selectedFigure];
            PathTool pathTool = new PathTool();
            MatrixFrameManager matrixFrameManager = (MatrixFrameManager)stickmanDocument.MatrixFrameManagers[stickmanListItem.Name];
            if(matrixFrameManager == null)
            {
              matrixFrameManager = new MatrixFrameManager();
              stickmanDocument.MatrixFrameManagers[stickmanListItem.Name] = matrixFrameManager;
              timeSlider.KeyFrames = matrixFrameManager.KeyFrames;
            }
            // The path tool ends any temporary key rather than starting one, and is given the
            // manager, slider, document and item name.
            matrixFrameManager.EndTempKey();
            pathTool.MatrixFrameManager = matrixFrameManager;
            pathTool.Slider = timeSlider;
            pathTool.StickmanDocument = stickmanDocument;
            pathTool.Item = stickmanListItem.Name;
            toolManager.StartTool(pathTool);
            m_form.renderBox.Focus();
          }
          else
            toolManager.StartTool(null);
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.DESIGN_CAMERA)
        {
          // The design camera is edited directly, with no frame manager and no selection check.
          toolManager.StartTool( new CameraTool(designCamera) );
          m_form.renderBox.Focus();
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.CAMERA)
        {
          if(currentCamera != null)
          {
            CameraFrameManager cameraFrameManager = (CameraFrameManager)stickmanDocument.CameraFrameManagers[currentCamera];
            if(cameraFrameManager == null)
            {
              // Created with the same 720 and 576 arguments used when the timeline is refreshed
              // for a camera.
              cameraFrameManager = new CameraFrameManager(720, 576);
              stickmanDocument.CameraFrameManagers[currentCamera] = cameraFrameManager;
              timeSlider.KeyFrames = cameraFrameManager.KeyFrames;
            }
            cameraFrameManager.StartTempKey(frame);
            toolManager.StartTool( new CameraTool(cameraFrameManager.CameraAt(frame)) );
            m_form.renderBox.Focus();
          }
          else
            toolManager.EndTool();
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.VOLUME)
        {
          // No tool object is started here. The selected sound's manager opens a temporary volume
          // key at this frame, and that frame's volume is loaded into the volume panel. With no
          // sound selected, nothing happens.
          if(selectedSound != null)
          {
            SoundFrameManager soundFrameManager = (SoundFrameManager)stickmanDocument.SoundFrameManagers[selectedSound];
            soundFrameManager.StartTempVolumeKey(frame);
            VolumeControl volumeControl = m_form.VolumeControl;
            volumeControl.VolumeKey = soundFrameManager.VolumeAt(frame);
          }
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.SELECT)
        {
          // The select tool receives the whole form rather than one item.
          ITool tool = new SelectTool(m_form);
          toolManager.StartTool(tool);
          m_form.renderBox.Focus();
        }
        else if(selectedToolType == STICKMAN_TOOL_TYPE.COLOR)
        {
          // The color tool is obtained through the key manager's COLOR_TOOL functionality; a null
          // result ends the current tool.
          IColorToolKey colorToolKey
           = (IColorToolKey)keyManager.RunKey(m_form, KeyManager.FUNCTIONALITY.COLOR_TOOL);

          if(colorToolKey != null)
          {
            IColorTool colorTool = colorToolKey.GetColorTool();

            // Make old colors remain
            if(oldColorTool != null)
              colorTool.CopyFrom(oldColorTool);
            // The new tool is stored so the next color tool can copy its colors in turn.
            m_form.OldColorTool = colorTool;
            toolManager.StartTool(colorTool);
            m_form.renderBox.Focus();
          }
          else
            toolManager.EndTool();
        }
        else
          toolManager.EndTool();
      
      // Repaints on every refresh, previewing or not, unless a paint is already under way.
      if(!isPainting)
        renderBox.Refresh();
    }
  }
}
