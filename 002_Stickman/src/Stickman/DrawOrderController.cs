/*
 * On refresh, hands the document's draw order graph and the currently selected frame to the draw
 * order graph control.
 */
using RefreshLib;
using IxlaNex;
using Stickman;

// Synkroniserer DrawOrderGraphData med DrawOrderGraphControl.
namespace Stickman
{
	public class DrawOrderController : IRefreshController
	{
		private Stickman.StickmanForm m_form;
		
		public DrawOrderController(StickmanForm form)
		{
			m_form = form;
		}
		
		public void Refresh()
		{
		    int frame = m_form.SelectedFrame;
			m_form.drawOrderGraphControl.RefreshData(m_form.StickmanDocument.DrawOrderGraph, frame);
		}
	}
}
