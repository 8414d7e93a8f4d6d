/*
 * One undoable step: Undo reverses it, Redo applies it again.
 */
namespace IxlaNex
{
	public interface ISubUndo
	{
		void Undo();
		void Redo();

	}
}
