/*
 * Reverses and reapplies shifting key frames in one frame manager by a number of frames from a
 * given frame. Both directions call StickmanHelper.AddKeySpaces on the manager found by the stored
 * tool type and path key, Redo with the quantity and Undo with its negation. For example, a shift
 * of 3 at frame 10 is undone by AddKeySpaces(10, -3).
 */
namespace IxlaNex
{
    public class MoveKeyFrameSubUndo : ISubUndo
    {
        private IStickman m_app;
        private STICKMAN_TOOL_TYPE m_toolType;
        private string m_pathKey;
        private int m_frame;
        private int m_quantity;

        public MoveKeyFrameSubUndo(IStickman app, IFrameManager manager, int frame, int quantity)
        {
            m_app = app;
            m_toolType = manager.ToolType;
            m_pathKey = manager.PathKey;
            m_frame = frame;
            m_quantity = quantity;
        }

        public void Undo()
        {
            StickmanHelper helper = new StickmanHelper(m_app, null);
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_pathKey, true);
            helper.AddKeySpaces(m_frame, -m_quantity, manager);
        }

        public void Redo()
        {

            StickmanHelper helper = new StickmanHelper(m_app, null);
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_pathKey, true);
            helper.AddKeySpaces(m_frame, m_quantity, manager);
        }
    }
}
