namespace RefreshLib
{
	public interface IView
	{
		/// <summary>
		/// Reloads the view from its stored state, as after undo or redo.
		/// </summary>
		void Restore(); // Reloads the view information
	}
}
