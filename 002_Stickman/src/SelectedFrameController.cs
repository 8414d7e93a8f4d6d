/*
 * Implements the refresh controller interface with a refresh step that does nothing.
 */
using RefreshLib;
using IxlaNex;

public class SelectedFrameController : RefreshLib.IRefreshController
{
  public SelectedFrameController()
  {

  }
  public void Refresh()
  {
    return;
  }

}
