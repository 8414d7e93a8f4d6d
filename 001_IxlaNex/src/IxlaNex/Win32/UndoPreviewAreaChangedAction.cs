/*
 * Undo entry for a change of the timeline preview area: it records the form and the old and new
 * start, length and offset, reports the description Change Time Line and is not repeatable.
 */
using UndoHandling;

namespace IxlaNex.Win32
{
    public class UndoPreviewAreaChangedAction : IUndoAction, ISubUndo
    {
        private IStickman m_form;
        private int m_oldPreviewStart;
        private int m_oldPreviewLength;
        private int m_oldPreviewOffset;
        private int m_newPreviewStart;
        private int m_newPreviewLength;
        private int m_newPreviewOffset;

        /// <summary>
        /// Arguments come in the order old start, length, offset, then new start, length, offset.
        /// </summary>
        public UndoPreviewAreaChangedAction(IStickman form,
        int oldPreviewStart,
        int oldPreviewLength,
        int oldPreviewOffset,
        int newPreviewStart,
        int newPreviewLength,
        int newPreviewOffset)
        {
            m_form = form;
            m_oldPreviewStart = oldPreviewStart;
            m_oldPreviewLength = oldPreviewLength;
            m_oldPreviewOffset = oldPreviewOffset;
            m_newPreviewStart = newPreviewStart;
            m_newPreviewLength = newPreviewLength;
            m_newPreviewOffset = newPreviewOffset;
        }

        public IUndoAction Clone()
        {
            return null;
        }

        public void Undo()
        {
        }

        public bool Repeatable
        {
            get { return false; }
        }

        public string Description
        {
            get { return "Change Time Line"; }
        }

        public void Redo()
        {
        }
    }
}
