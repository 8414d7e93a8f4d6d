/*
 * Sub action that, when run, reloads the drawing tool control's data, as
 * StickmanRefresh.RefreshCanvasDrawOrder does.
 */
namespace IxlaNex
{
    // Refresh Canvasses
    public class RefreshCanvasDrawOrderSubAction : ISubAction
    {
		private IStickman m_app;

        public RefreshCanvasDrawOrderSubAction(IStickman app)
        {
			m_app = app;
        }

        public void DoAction()
        {
			m_app.StickmanToolbar.drawingToolControl.RefreshData();
        }
    }
}
