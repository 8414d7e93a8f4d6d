/*
 * On refresh, shows the selected figure's document in the point and switch controls, or clears
 * both controls when no figure is selected.
 */
using IxlaNex;
using Stickman;
using RefreshLib;

namespace Stickman
{
	public class ControlDataController : IRefreshController	
	{
		private Stickman.StickmanForm m_form;

		public ControlDataController(StickmanForm form)
		{
			m_form = form;
		}

		public void Refresh()
		{
		    string figure = m_form.SelectedFigure;
			if (figure != null)
			{
				// The selected figure string is the key into StickmanListItems, and the entry is
				// cast to StickmanListItem.
				StickmanListItem item = (StickmanListItem)m_form.StickmanDocument.StickmanListItems[figure];
				m_form.pointControl.DisplayDocument(item.Doc);
				m_form.switchControl.DisplayDocument(item.Doc);
			}
			else
			{
				m_form.pointControl.DisplayDocument(null);
				m_form.switchControl.DisplayDocument(null);
			}
		}
	}
}
