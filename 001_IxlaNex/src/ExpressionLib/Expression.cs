namespace ExpressionLib
{
	/// <summary>
	/// A formula bound to one property of a variable; Key is "variable.Property".
	/// </summary>
	public class Expression
	{
		private string m_key;
		private string m_formula;
		private ExpressionTreeNode m_tree;
		private IVariable m_variable;
		private string m_propName;

		public Expression(string key, string formula, ExpressionTreeNode tree, IVariable variable)
		{
			m_key = key;
			m_formula = formula;
			m_tree = tree;
			m_variable = variable;
			m_propName = Calculator.PropertyOfKey(key);
		}

		public string Key
		{
			get { return m_key; }
		}

		public string Formula
		{
			get { return m_formula; }
		}

		public ExpressionTreeNode Tree
		{
			get { return m_tree; }
		}

		/// <summary>
		/// The variable whose property the formula sets.
		/// </summary>
		public IVariable Variable
		{
			get { return m_variable; }
		}

		public string PropName
		{
			get { return m_propName; }
		}
	}
}
