/*
 * Moves the app's time slider to its current selection. Only the app is stored, so the selection
 * is read at the moment DoAction runs.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for NavigateTimeSliderToSelectedSubAction.
    /// </summary>
    public class NavigateTimeSliderToSelectedSubAction : ISubAction
    {
        public NavigateTimeSliderToSelectedSubAction(IStickman app)
        {
            m_app = app;
        }
        private IStickman m_app;
        public void DoAction()
        {
            m_app.TimeSlider.NavigateToSelection();
        }
    }
}
