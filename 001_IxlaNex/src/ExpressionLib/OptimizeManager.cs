using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// Computes the expressions of a calculator while a document runs. Optimize orders them so that
	/// each expression comes after the expressions it reads; Compute then runs one pass in that
	/// order, ordering again when expressions were added or removed.
	/// </summary>
	public class OptimizeManager
	{
		private Calculator m_calculator;
		private ArrayList m_order = new ArrayList();
		private int m_version = -1;

		public Calculator Calculator
		{
			get { return m_calculator; }
			set
			{
				m_calculator = value;
				m_version = -1;
			}
		}

		/// <summary>
		/// Orders the expressions by what they read (depth first); expressions reading each other
		/// keep the order they are met in.
		/// </summary>
		public void Optimize()
		{
			m_order.Clear();
			Hashtable visited = new Hashtable();
			foreach (Expression expression in m_calculator.GetExpressions())
			{
				Visit(expression, visited);
			}
			m_version = m_calculator.ExpressionVersion;
		}

		private void Visit(Expression expression, Hashtable visited)
		{
			if (visited.ContainsKey(expression.Key)) return;
			visited[expression.Key] = true;
			foreach (string key in m_calculator.ReadKeys(expression.Tree, expression.Key))
			{
				Expression read = m_calculator.GetExpressionObject(key);
				if (read != null) Visit(read, visited);
			}
			m_order.Add(expression);
		}

		/// <summary>
		/// One pass over the ordered expressions; errors go to the calculator's Exceptions.
		/// </summary>
		public void Compute()
		{
			if (m_version != m_calculator.ExpressionVersion)
			{
				Optimize();
			}
			m_calculator.ComputeExpressions(m_order);
		}

		/// <summary>
		/// Computes every expression once, whether expressions run or not.
		/// </summary>
		public void ComputeAll()
		{
			m_calculator.ComputeExpressions(m_calculator.GetExpressions());
		}

		/// <summary>
		/// Hands the order to the optimizer of a copied document, bound to the copy's expressions.
		/// </summary>
		public void CopyInfoTo(OptimizeManager other)
		{
			other.m_order.Clear();
			foreach (Expression expression in m_order)
			{
				Expression copy = other.m_calculator.GetExpressionObject(expression.Key);
				if (copy != null) other.m_order.Add(copy);
			}
			other.m_version = m_version == m_calculator.ExpressionVersion ? other.m_calculator.ExpressionVersion : -1;
		}
	}
}
