/*
 * Implements the refresh controller interface with an empty constructor and an empty Refresh.
 */
using RefreshLib;

public class DrawOperationController : IRefreshController
{
	public DrawOperationController()
	{
	}
	
	public void Refresh()
	{
	}
}
