/*
 * A sub-action that has the IQuarino app refresh its variables.
 */
namespace IxlaNex
{
    public class RefreshVariablesSubAction: ISubAction
    {
        private IQuarino m_app;

        public RefreshVariablesSubAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            m_app.RefreshVariables();
        }
    }
}
