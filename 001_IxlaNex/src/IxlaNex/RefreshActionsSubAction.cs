/*
 * Tells the app's actions control to reload its data. Only the app is stored, so running it twice
 * simply reloads twice.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for RefreshActionsSubAction.
    /// </summary>
    public class RefreshActionsSubAction : ISubAction 
    {
        public RefreshActionsSubAction(IQuarino app)
        {
            m_app = app;
        }
        private IQuarino m_app;
        public void DoAction()
        {
            m_app.ActionsControl.RefreshData();
        }
    }
}
