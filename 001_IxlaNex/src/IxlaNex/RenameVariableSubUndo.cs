/*
 * Records a variable rename for the undo stack. Undo applies new to old and Redo applies old to
 * new, in mirrored steps. Each step re-registers the variable in the calculator under the target
 * name and re-keys expressions that belong to it. It lets VariableSetControl.RenameExpression
 * adjust every expression, then updates the variable list item, the selection and the draw order
 * view when the app is an IQuarino.
 */
namespace IxlaNex
{
	public class RenameVariableSubUndo : ISubUndo
	{
		private string m_oldName;
		private string m_newName;
		private IBaseApp m_app;

		public RenameVariableSubUndo(IBaseApp app, string oldName, string newName)
		{
			m_app = app;
			m_oldName = oldName;
			m_newName = newName;
		}

		public void Undo()
		{
			QuarinoDocument doc = m_app.QuarinoDocument;
			IVariable v = doc.Calculator.Variable(m_newName);
			// The variable is removed and then re-added after its name changes, so a later Redo
			// can look it up by the restored old name.
			doc.Calculator.RemoveChild(v);
			v.Name = m_oldName;
			doc.Calculator.AddNew(v);
			ExpressionLib.Expression[] expressions = doc.Calculator.GetExpressions();
			foreach (ExpressionLib.Expression expr in expressions)
			{
				// The trailing dot limits matches to this variable's own members, so renaming
				// "Logo" to "Img" re-keys "Logo.Alpha" as "Img.Alpha" but leaves "Logo2.X" alone.
				if (expr.Key.StartsWith(m_newName + "."))
				{
					string key = m_oldName + expr.Key.Substring(m_newName.Length);
					doc.Calculator.RemoveExpression(expr.Key);
					doc.Calculator.AddExpression(key, expr.Formula);
				}
				// Runs for every expression, not only the re-keyed ones, and uses the expression
				// object taken before re-keying.
				VariableSetControl.RenameExpression(doc.Calculator, expr, m_newName, m_oldName);
			}
			if (m_app is IQuarino)
			{
				IQuarino quarino = (IQuarino)m_app;
				System.Windows.Forms.ListViewItem item = quarino.VariableSetControl.VisibleViewItem(m_newName);
				if (item != null)
					item.Text = m_oldName;
				if (quarino.VariableSetControl.SelectedVariable == m_newName)
					quarino.VariableSetControl.SelectVariable(m_oldName, true);
				quarino.DrawOrderControl.RefreshData();
			}
		}

		public void Redo()
		{
			QuarinoDocument doc = m_app.QuarinoDocument;
			IVariable v = doc.Calculator.Variable(m_oldName);
			doc.Calculator.RemoveChild(v);
			v.Name = m_newName;
			doc.Calculator.AddNew(v);
			ExpressionLib.Expression[] expressions = doc.Calculator.GetExpressions();
			foreach (ExpressionLib.Expression expr in expressions)
			{
				if (expr.Key.StartsWith(m_oldName + "."))
				{
					string key = m_newName + expr.Key.Substring(m_oldName.Length);
					doc.Calculator.RemoveExpression(expr.Key);
					doc.Calculator.AddExpression(key, expr.Formula);
				}
				VariableSetControl.RenameExpression(doc.Calculator, expr, m_oldName, m_newName);
			}
			if (m_app is IQuarino)
			{
				IQuarino quarino = (IQuarino)m_app;
				System.Windows.Forms.ListViewItem item = quarino.VariableSetControl.VisibleViewItem(m_oldName);
				if (item != null)
					item.Text = m_newName;
				if (quarino.VariableSetControl.SelectedVariable == m_oldName)
					quarino.VariableSetControl.SelectVariable(m_newName, true);
				quarino.DrawOrderControl.RefreshData();
			}
		}
	}
}
