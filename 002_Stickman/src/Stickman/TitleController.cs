/*
 * Copies the form's Title property into its window caption on each refresh.
 */
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class TitleController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public TitleController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      m_form.Text = m_form.Title;
    }
  }
}
