namespace UndoHandling {
	/// <summary>
	/// Every undoable action must supply a Description for display before undoing.
	/// </summary>
	public interface IUndoAction : IxlaNex.ISubUndo {
		/// <summary>
		/// Description saying what will happen if the action is undone
		/// </summary>
		string Description { get; }
	}
}
