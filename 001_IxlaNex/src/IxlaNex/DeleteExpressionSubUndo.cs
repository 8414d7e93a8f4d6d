/*
 * Reverses and reapplies deleting an expression: Undo puts the stored expression back under its
 * key, and Redo removes it again.
 */
namespace IxlaNex
{
    public class DeleteExpressionSubUndo : ISubUndo
    {
        private string m_key;
        private string m_expression;
        private IBaseApp m_app;

        public DeleteExpressionSubUndo(IBaseApp app, string key, string expr)
        {
            m_app = app;
            m_key = key;
            m_expression = expr;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            // Anything under the key is removed before the add, as AddExpressionSubUndo.Redo also
            // does.
            doc.Calculator.RemoveExpression(m_key);
            doc.Calculator.AddExpression(m_key, m_expression);
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            doc.Calculator.RemoveExpression(m_key);
        }
    }
}
