/*
 * Redraws the app's graphics on each run. It holds nothing but the app, so it can be repeated
 * freely.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for RefreshGraphicsSubAction.
    /// </summary>
    public class RefreshGraphicsSubAction : ISubAction
    {
        public RefreshGraphicsSubAction(IBaseApp app)
        {
            m_app = app;
        }
        private IBaseApp m_app;
        public void DoAction()
        {
            m_app.RefreshGraphics();
        }
    }
}
