using System.Collections;
using System.Text.RegularExpressions;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Reading of the expressions that tie figure elements to points, shared by the patterns that
	/// the point tools update when a point is dragged.
	/// </summary>
	internal static class PatternHelper
	{
		/// <summary>
		/// True when the formula names the variable as a whole word.
		/// </summary>
		public static bool Mentions(string formula, string name)
		{
			return formula != null && Regex.IsMatch(formula, @"(^|[^\w.])" + Regex.Escape(name) + @"(\W|$)");
		}

		/// <summary>
		/// The point variables named in the formula, in order, e.g. "PointVariables(a;b)" or
		/// "PointCollection(a.Pos;b.Pos)" give a and b.
		/// </summary>
		public static PointElement[] NamedPoints(Calculator calc, string formula)
		{
			ArrayList list = new ArrayList();
			if (formula != null)
			{
				foreach (Match match in Regex.Matches(formula, @"[A-Za-z_]\w*"))
				{
					PointElement point = calc.Variable(match.Value) as PointElement;
					if (point != null)
						list.Add(point);
				}
			}
			return (PointElement[])list.ToArray(typeof(PointElement));
		}

		/// <summary>
		/// Replaces the expression of key with the formula.
		/// </summary>
		public static void SetExpression(Calculator calc, string key, string formula)
		{
			if (calc.GetExpression(key) != null)
				calc.RemoveExpression(key);
			calc.AddExpression(key, formula);
		}

		/// <summary>
		/// The current positions of the points as expression code.
		/// </summary>
		public static string PositionsCode(PointElement[] points)
		{
			PointCollection positions = new PointCollection();
			foreach (PointElement point in points)
				positions.AddPoint(point.Pos);
			return ExpressionCodeForm.GetResultAsCode(positions);
		}

		/// <summary>
		/// The top level arguments of a call such as "Deform(a;b(c;d);e)"; null when the formula
		/// is not a call of that function.
		/// </summary>
		public static string[] Arguments(string formula, string function)
		{
			if (formula == null)
				return null;
			string text = formula.Trim();
			if (!text.StartsWith(function + "(") || !text.EndsWith(")"))
				return null;
			text = text.Substring(function.Length + 1, text.Length - function.Length - 2);
			ArrayList args = new ArrayList();
			int depth = 0, start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '(')
					depth++;
				else if (text[i] == ')')
					depth--;
				else if (text[i] == ';' && depth == 0)
				{
					args.Add(text.Substring(start, i - start).Trim());
					start = i + 1;
				}
			}
			args.Add(text.Substring(start).Trim());
			return (string[])args.ToArray(typeof(string));
		}
	}
}
