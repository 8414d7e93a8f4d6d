using System;
using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// Operator symbols of the expression language, each with the function it calls and its
	/// precedence level (a higher level binds tighter). The default tables hold the binary
	/// operators || &amp;&amp; == != &lt; &lt;= &gt; &gt;= + - * / % and the unary - and !.
	/// </summary>
	public class OperatorCollection
	{
		private ArrayList m_symbols = new ArrayList();
		private ArrayList m_functions = new ArrayList();
		private ArrayList m_levels = new ArrayList();

		private static OperatorCollection s_biOperators;
		private static OperatorCollection s_uniOperators;

		static OperatorCollection()
		{
			s_biOperators = new OperatorCollection();
			s_biOperators.Add("||", "Or", 1);
			s_biOperators.Add("&&", "And", 2);
			s_biOperators.Add("==", "Equal", 3);
			s_biOperators.Add("!=", "NotEqual", 3);
			s_biOperators.Add("<", "Less", 4);
			s_biOperators.Add("<=", "LessOrEqual", 4);
			s_biOperators.Add(">", "More", 4);
			s_biOperators.Add(">=", "MoreOrEqual", 4);
			s_biOperators.Add("+", "Add", 5);
			s_biOperators.Add("-", "Subtract", 5);
			s_biOperators.Add("*", "Multiply", 6);
			s_biOperators.Add("/", "Divide", 6);
			s_biOperators.Add("%", "Mod", 6);

			s_uniOperators = new OperatorCollection();
			s_uniOperators.Add("-", "Subtract", 7);
			s_uniOperators.Add("!", "Not", 7);
		}

		/// <summary>
		/// The binary operators the parser uses unless the calculator supplies its own.
		/// </summary>
		public static OperatorCollection DefaultBiOperators
		{
			get { return s_biOperators; }
		}

		/// <summary>
		/// The unary (prefix) operators the parser uses unless the calculator supplies its own.
		/// </summary>
		public static OperatorCollection DefaultUniOperators
		{
			get { return s_uniOperators; }
		}

		public void Add(string symbol, string functionName, int level)
		{
			m_symbols.Add(symbol);
			m_functions.Add(functionName);
			m_levels.Add(level);
		}

		public int Count
		{
			get { return m_symbols.Count; }
		}

		public string Symbol(int index)
		{
			return (string)m_symbols[index];
		}

		public string FunctionName(int index)
		{
			return (string)m_functions[index];
		}

		public int Level(int index)
		{
			return (int)m_levels[index];
		}

		/// <summary>
		/// The index of the longest operator written at position in code, or -1.
		/// </summary>
		public int Match(string code, int position)
		{
			int found = -1;
			for (int i = 0; i < m_symbols.Count; i++)
			{
				string symbol = (string)m_symbols[i];
				if (string.CompareOrdinal(code, position, symbol, 0, symbol.Length) == 0
					&& position + symbol.Length <= code.Length
					&& (found == -1 || symbol.Length > Symbol(found).Length))
				{
					found = i;
				}
			}
			return found;
		}
	}
}
