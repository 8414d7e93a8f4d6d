/*
 * Undo step for the loop-forever flag of one frame manager, identified by tool type and path. The
 * manager is looked up again on every Undo or Redo, which set the stored old or new value and do
 * nothing when no manager is found at that path.
 */
namespace IxlaNex
{
    public class LoopKeyFramesForeverSubUndo : ISubUndo
    {
        private IStickman m_app;
        private STICKMAN_TOOL_TYPE m_toolType;
        private string m_path;
        private bool m_oldVal;
        private bool m_newVal;

        public LoopKeyFramesForeverSubUndo(IStickman app, STICKMAN_TOOL_TYPE toolType, string path, bool oldVal, bool newVal)
        {
            m_app = app;
            m_toolType = toolType;
            m_path = path;
            m_oldVal = oldVal;
            m_newVal = newVal;
        }

        public void Undo()
        {
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_path, false);

            if (manager == null)
                return;

            manager.LoopKeyFramesForever = m_oldVal;
        }

        public void Redo()
        {
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_path, false);

            if (manager == null)
                return;

            manager.LoopKeyFramesForever = m_newVal;
        }
    }
}
