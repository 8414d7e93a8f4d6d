/*
 * Holds views and, on Restore, calls Restore on each in the order they were added.
 */
using System.Collections;

namespace RefreshLib{
	public class ViewState{
    ArrayList m_views = new ArrayList();
    
		public ViewState() {
		}

    public void AddView(IView view) {
      m_views.Add(view);
    }

    public void Restore() {
      foreach (IView view in m_views)
        view.Restore();
    }
	}
}
