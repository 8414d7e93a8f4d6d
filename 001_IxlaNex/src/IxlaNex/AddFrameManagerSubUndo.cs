/*
 * Undoes adding a frame manager to the Stickman document by removing the manager stored under its
 * tool type and path key, and redoes it by re-adding the same held instance after clearing that
 * key.
 */
namespace IxlaNex
{
    public class AddFrameManagerSubUndo : ISubUndo
    {
        private IFrameManager m_manager;
        private IStickman m_app;

        public void Undo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.RemoveFrameManager(m_manager.ToolType, m_manager.PathKey);
        }

        public void Redo()
        {
            StickmanDocument doc = m_app.StickmanDocument;
            doc.RemoveFrameManager(m_manager.ToolType, m_manager.PathKey);
            doc.AddFrameManager(m_manager);
        }

        public AddFrameManagerSubUndo(IStickman app, IFrameManager manager)
        {
            m_app = app;
            m_manager = manager;
        }
    }
}
