/*
 * Reverses and reapplies a change of the current frame by setting both the document's frame and
 * the app's selected frame: the old frame on Undo and the new one on Redo.
 */
namespace IxlaNex
{
    public class ChangeSelectedFrameSubUndo : ISubUndo
    {
        private IStickman m_app;
        private int m_oldFrame;
        private int m_newFrame;

        /// <summary>
        /// The parameters take the new frame before the old one.
        /// </summary>
        public ChangeSelectedFrameSubUndo(IStickman app, int newFrame, int oldFrame)
        {
            m_app = app;
            m_oldFrame = oldFrame;
            m_newFrame = newFrame;
        }

        public void Undo()
        {
            m_app.StickmanDocument.SetFrame(m_oldFrame);
            m_app.SelectedFrame = m_oldFrame;
        }

        public void Redo()
        {
            m_app.StickmanDocument.SetFrame(m_newFrame);
            m_app.SelectedFrame = m_newFrame;
        }
    }
}
