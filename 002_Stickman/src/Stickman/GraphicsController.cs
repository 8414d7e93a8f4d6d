/*
 * Repaints the form's render box on refresh, and skips the request while the form reports that it
 * is already painting.
 */
using IxlaNex;
using RefreshLib;
using Stickman;

// Håndterer redraw av render-box
namespace Stickman
{
	public class GraphicsController : IRefreshController
	{
		private StickmanForm m_form;

		public GraphicsController(StickmanForm form)
		{
			m_form = form;
		}

		public void Refresh()
		{
			if (m_form.IsPainting) return;
			m_form.renderBox.Refresh();
		}
	}
}
