/*
 * Repaints the form's time slider and then its offset control, without changing their data.
 */
using System.Windows.Forms;
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class SliderController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;
    public SliderController(StickmanForm form)
    {
      m_form = form;
    }
    public void Refresh()
    {
      m_form.slider.Refresh();
      m_form.OffsetControl.Refresh();
    }
  }
}
