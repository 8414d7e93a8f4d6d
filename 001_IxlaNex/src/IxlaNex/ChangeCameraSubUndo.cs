/*
 * Holds the camera value before the change, a copy of it after, and the live camera object. In a
 * Stickman app in camera mode it also notes the selected camera name and frame. The tool type
 * saved at construction decides, for both Undo and Redo, whether the frame-manager route or the
 * copy-in-place route is taken.
 */
namespace IxlaNex
{
    /// <summary>
    /// Undo record for a camera change. A keyframed camera is restored through the frame manager at
    /// the frame selected when it was recorded; any other camera is copied in place.
    /// </summary>
    public class ChangeCameraSubUndo : ISubUndo
    {
        private MatrixElement m_oldCamera;
        private MatrixElement m_newCamera;
        private MatrixElement m_camera;
        private IBaseApp m_app;
        private STICKMAN_TOOL_TYPE m_toolType;
        private string m_cameraName;
        /// <summary>
        /// Set only in camera mode, together with m_cameraName; in every other case it stays at
        /// zero and is not read.
        /// </summary>
        private int m_frame;

        public ChangeCameraSubUndo(IBaseApp app, MatrixElement oldCamera, MatrixElement camera)
        {
            m_app = app;
            // The tool type is read once here, so later changes to the app's tool do not alter how
            // this record applies.
            if (m_app is IStickman)
            {
                m_toolType = ((IStickman)m_app).ToolType;
            }
            m_oldCamera = oldCamera;
            // The new value is copied because m_camera is the live object that Undo overwrites;
            // the old value is kept as passed in.
            m_newCamera = (MatrixElement)camera.Copy();
            m_camera = camera;

            if (m_app is IStickman && m_toolType == STICKMAN_TOOL_TYPE.CAMERA)
            {
                m_cameraName = ((IStickman)m_app).SelectedCamera;
                m_frame = ((IStickman)m_app).SelectedFrame;
            }
            else
            {
                // Any case other than a Stickman app in camera mode is tagged CAMERA_DESIGN, and
                // since Undo and Redo only test for CAMERA, it takes the copy-in-place route.
                m_toolType = STICKMAN_TOOL_TYPE.CAMERA_DESIGN;
            }
        }

        public void Undo()
        {
            if (m_app is IStickman)
            {
                IStickman stickman = (IStickman)m_app;
                if (m_toolType == STICKMAN_TOOL_TYPE.CAMERA)
                {
                    IFrameManager manager = stickman.StickmanDocument.FrameManager(m_toolType, m_cameraName, true);
                    // Writes to the frame that was selected when the change was recorded.
                    manager.UpdateKeyFrame(m_frame, m_oldCamera);
                }
                else
                {
                    m_camera.CopyFrom(m_oldCamera);
                }
            }
            else
            {
                // Outside the Stickman app, the camera object held since construction is
                // overwritten directly.
                m_camera.CopyFrom(m_oldCamera);
            }
        }

        public void Redo()
        {
            if (m_app is IStickman)
            {
                IStickman stickman = (IStickman)m_app;
                if (m_toolType == STICKMAN_TOOL_TYPE.CAMERA)
                {
                    IFrameManager manager = stickman.StickmanDocument.FrameManager(m_toolType, m_cameraName, true);
                    manager.UpdateKeyFrame(m_frame, m_newCamera);
                }
                else
                {
                    m_camera.CopyFrom(m_newCamera);
                }
            }
            else
            {
                m_camera.CopyFrom(m_newCamera);
            }
        }
    }
}
