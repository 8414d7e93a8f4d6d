/*
 * A sub-action that redisplays the current document in the point control, skipping the work while
 * the control is hidden.
 */
namespace IxlaNex
{
    public class RefreshPointControlSubAction: ISubAction
    {
        private IQuarino m_app;

        public RefreshPointControlSubAction(IQuarino app)
        {
            m_app = app;
        }

        public void DoAction()
        {
            if (m_app.PointControl.Visible)
            {
                m_app.PointControl.DisplayDocument(m_app.QuarinoDocument);
            }
        }
    }
}
