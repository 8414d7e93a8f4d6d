/*
 * Tells the app's draw order control to reload its data. Only the app is stored, so repeated runs
 * just reload again.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for RefreshDrawOrderSubAction.
    /// </summary>
    public class RefreshDrawOrderSubAction : ISubAction 
    {
        public RefreshDrawOrderSubAction(IQuarino app)
        {
            m_app = app;
        }
        private IQuarino m_app;
        public void DoAction()
        {
            m_app.DrawOrderControl.RefreshData();
        }
    }
}
