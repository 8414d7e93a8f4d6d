/*
 * A sub-action that redisplays the current document in the switch control, but only while that
 * control is visible.
 */
namespace IxlaNex
{
    public class RefreshSwitchControlSubAction: ISubAction
    {
        private IQuarino m_app;

        public RefreshSwitchControlSubAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            if (m_app.SwitchControl.Visible)
            {
                m_app.SwitchControl.DisplayDocument(m_app.QuarinoDocument);
            }
        }
    }
}
