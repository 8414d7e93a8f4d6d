namespace Game
{
	/// <summary>
	/// One line of a game script: an action, or a named parameter of the action that holds it.
	/// </summary>
	public interface IStatement
	{
	}
}
