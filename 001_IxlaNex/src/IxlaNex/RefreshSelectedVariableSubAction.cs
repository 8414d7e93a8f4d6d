/*
 * Does the same as RefreshSelectedVariableAction: it asks the variable set control to refresh the
 * selected variable.
 */
namespace IxlaNex
{
    public class RefreshSelectedVariableSubAction : ISubAction
    {
        private IQuarino m_app;

        public RefreshSelectedVariableSubAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            m_app.VariableSetControl.RefreshSelectedVariable();
        }
    }
}
