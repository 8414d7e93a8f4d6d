/*
 * A sub-action that asks the variable set control to refresh its selected variable.
 */
namespace IxlaNex
{
    public class RefreshSelectedVariableAction : ISubAction
    {
        private IQuarino m_app;

        public RefreshSelectedVariableAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            m_app.VariableSetControl.RefreshSelectedVariable();
        }
    }
}
