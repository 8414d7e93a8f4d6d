namespace RefreshLib
{
	/// <summary>
	/// The graph of what a form refreshes; the forms create and hand it on, and it holds nothing
	/// that they read yet.
	/// </summary>
	public class RefreshGraph
	{
	}
}
