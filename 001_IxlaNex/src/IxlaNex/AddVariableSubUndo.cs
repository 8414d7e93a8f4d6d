/*
 * Reverses and reapplies adding a variable to the calculator. The constructor stores a copy, and
 * Undo removes the calculator's variable with that copy's name. Redo adds a further copy, so the
 * stored copy itself is never placed in the document.
 */
namespace IxlaNex
{
    public class AddVariableSubUndo : ISubUndo
    {
        private IVariable m_element;
        private IBaseApp m_app;

        public AddVariableSubUndo(IBaseApp app, IVariable var)
        {
            m_app = app;
            m_element = (IVariable)var.Copy();
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            IVariable elem = doc.Calculator[m_element.Name];
            doc.Calculator.RemoveChild(elem);
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            IVariable elem = (IVariable)m_element.Copy();
            doc.Calculator.AddNew(elem);
        }
    }
}
