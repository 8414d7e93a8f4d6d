/*
 * Reverses and reapplies adding a key frame to the frame manager identified by tool type and path.
 * Both directions first switch the app to the recorded tool type and fetch the manager with true
 * as the third argument. They then change its key frame collection and call EndTempKey on it.
 */
namespace IxlaNex
{
    public class AddKeyFrameSubUndo : ISubUndo
    {
        private KeyFrame m_keyFrame;
        private STICKMAN_TOOL_TYPE m_toolType;
        private string m_path;
        private IStickman m_app;

        public void Undo()
        {
            if (m_app.ToolType != m_toolType)
            {
                m_app.ToolType = m_toolType;
            }
            // The same held KeyFrame instance is removed and re-added, so Undo and Redo depend on
            // it staying unchanged in between.
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);
            manager.KeyFrames.RemoveKeyFrame(m_keyFrame);
            manager.EndTempKey();
        }

        public void Redo()
        {
            if (m_app.ToolType != m_toolType)
            {
                m_app.ToolType = m_toolType;
            }
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);
            manager.KeyFrames.AddKeyFrame(m_keyFrame);
            manager.EndTempKey();
        }

        public AddKeyFrameSubUndo(IStickman app, KeyFrame keyframe, STICKMAN_TOOL_TYPE toolType, string path)
        {
            m_keyFrame = keyframe;
            m_toolType = toolType;
            m_path = path;
            m_app = app;
        }
    }
}
