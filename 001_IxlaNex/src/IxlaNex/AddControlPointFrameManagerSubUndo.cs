/*
 * Undo step for adding a control-point frame manager: Undo removes it by key from the
 * application's current stickman document, and Redo adds the stored manager back.
 */
namespace IxlaNex
{
    public class AddControlPointFrameManagerSubUndo : ISubUndo
    {
        private string m_key;
        private ControlPointFrameManager m_manager;
        private IStickman m_app;
        public void Undo()
        {
            StickmanDocument sDoc = m_app.StickmanDocument;
            // The document is fetched on each call, so undo acts on whatever document the app
            // holds at that moment.
            sDoc.RemoveFrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, m_key);
        }
        public void Redo()
        {
            StickmanDocument sDoc = m_app.StickmanDocument;
            sDoc.AddFrameManager(m_manager);
        }
        public AddControlPointFrameManagerSubUndo(IStickman app, string key, ControlPointFrameManager manager)
        {
            m_app = app;
            m_key = key;
            m_manager = manager;
        }
    }
}
