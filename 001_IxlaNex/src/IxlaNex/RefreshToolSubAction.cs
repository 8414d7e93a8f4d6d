/*
 * A sub-action that asks any IBaseApp to refresh its selected tool.
 */
namespace IxlaNex
{
    public class RefreshToolSubAction: ISubAction
    {
        private IBaseApp m_app;

        public RefreshToolSubAction(IBaseApp app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            m_app.RefreshSelectedTool();
        }
    }
}
