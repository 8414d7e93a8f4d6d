/*
 * Ends the temporary key on the frame manager found by the stored tool type and path, both fixed
 * at construction, without redrawing afterwards.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for EndTempKeySubAction.
    /// </summary>
    public class EndTempKeySubAction : ISubAction
    {
        public EndTempKeySubAction(IStickman app, STICKMAN_TOOL_TYPE toolType, string path)
        {
            m_app = app;
            m_toolType = toolType;
            m_path = path;
        }
        private IStickman m_app;
        private string m_path;
        private STICKMAN_TOOL_TYPE m_toolType;
        
        public void DoAction()
        {
            IFrameManager manager = m_app.StickmanDocument.FrameManager(m_toolType, m_path, true);
            manager.EndTempKey();
        }
    }
}
