/*
 * Refresh controller whose refresh step returns at once without reading or changing anything.
 */
using RefreshLib;
using IxlaNex;

namespace Stickman
{
  public class SelectedFigureController : RefreshLib.IRefreshController
  {
    private StickmanForm m_form;

    public SelectedFigureController()
    {

    }
    public void Refresh()
    {
      return;
    }
  }
}
