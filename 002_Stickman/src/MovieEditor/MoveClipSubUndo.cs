/*
 * Records one clip move on a strip; Undo moves the clip from the new index back, and Redo repeats
 * the move.
 */
using IxlaNex;

namespace MovieEditor
{
	public class MoveClipSubUndo: ISubUndo
	{
		int m_oldIndex;
		int m_newIndex;
		MovieStripControl m_strip;
		public MoveClipSubUndo(int oldIndex, int newIndex, MovieStripControl strip)
		{
			m_oldIndex= oldIndex;
			m_newIndex= newIndex;
			m_strip= strip;
		}
		public void Undo()
		{
			m_strip.MoveClip(m_newIndex, m_oldIndex);
		}
		public void Redo()
		{
			m_strip.MoveClip(m_oldIndex, m_newIndex);
		}
	}
}
