/*
 * Carries one UndoSubUndoListAction to an event handler; the setter lets the action be replaced.
 */
namespace IxlaNex
{
    public class UndoActionEventArgs
    {
        public UndoSubUndoListAction UndoAction
        {
            get { return m_undoAction; }
            set { m_undoAction = value; }
        }
        public UndoActionEventArgs(UndoSubUndoListAction undoAction)
        {
            m_undoAction = undoAction;
        }
        private UndoSubUndoListAction m_undoAction;
    }
}
