/*
 * Reverses and reapplies deleting a variable from the calculator. When the addToStack flag is set
 * in the IQuarino app, it also updates the actions control.
 */
namespace IxlaNex
{
    public class DeleteVariableSubUndo : ISubUndo
    {
        private IVariable m_variable;
        private IBaseApp m_app;
        private bool m_addToStack = false;

        public DeleteVariableSubUndo(IBaseApp app, IVariable variable, bool addToStack)
        {
            m_app = app;
            m_variable = variable;
            m_addToStack = addToStack;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            // A copy is added, so the held variable never enters the document itself and can be
            // copied again on each Undo.
            IVariable elem = (IVariable)m_variable.Copy();
            doc.Calculator.AddNew(elem);
            if (m_app is IQuarino)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                if (m_addToStack)
                {
                    // Undo registers the restored variable's name with the actions control, while
                    // Redo only refreshes that control.
                    quarinoApp.QuarinoActionsControl.AddVariable(elem.Name);
                }
            }
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            doc.Calculator.RemoveChild(m_variable);
            if (m_app is IQuarino)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                if (m_addToStack)
                {
                    quarinoApp.QuarinoActionsControl.RefreshData();
                }
            }
        }
    }
}
