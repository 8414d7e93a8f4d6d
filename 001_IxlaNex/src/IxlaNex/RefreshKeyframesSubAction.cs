/*
 * A sub-action that refreshes the app's selected key frames, with the full refresh when
 * fullRefresh is true and the fast variant otherwise.
 */
namespace IxlaNex
{
    public class RefreshKeyframesSubAction: ISubAction
    {
        private IStickman m_app;
        private bool m_fullRefresh;

        public RefreshKeyframesSubAction(IStickman app, bool fullRefresh)
        {
            m_app = app;
            m_fullRefresh = fullRefresh;
        }

        public void DoAction()
        {
            if (m_fullRefresh)
            {
                m_app.RefreshSelectedKeyFrames();
            }
            else
            {
                m_app.RefreshSelectedKeyFramesFast();
            }
        }
    }
}
