/*
 * A sub-action that asks the variable set control to refresh its reference text.
 */
namespace IxlaNex
{
    public class RefreshReferenceTextAction: ISubAction
    {
        private IQuarino m_app;

        public RefreshReferenceTextAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            m_app.VariableSetControl.RefreshReferenceText();
        }
    }
}
