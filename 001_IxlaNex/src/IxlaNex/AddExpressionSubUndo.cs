/*
 * Reverses and reapplies storing an expression under a key in the calculator, remembering the
 * expression that the key held before, if any.
 */
namespace IxlaNex
{
    public class AddExpressionSubUndo : ISubUndo
    {
        private string m_key;
        private string m_expression;
        private string m_oldExpression;
        private IBaseApp m_app;

        public AddExpressionSubUndo(IBaseApp app, string key, string expr, string oldExpression)
        {
            m_app = app;
            m_key = key;
            m_expression = expr;
            m_oldExpression = oldExpression;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            // The key is always cleared, but the previous expression is put back only when one was
            // recorded, so a null old value leaves the key absent.
            doc.Calculator.RemoveExpression(m_key);
            if (m_oldExpression != null)
            {
                doc.Calculator.AddExpression(m_key, m_oldExpression);
            }
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            // The key is removed before the add, as in Undo.
            doc.Calculator.RemoveExpression(m_key);
            doc.Calculator.AddExpression(m_key, m_expression);
        }
    }
}
