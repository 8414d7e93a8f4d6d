using System;
using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// The calculator of a figure document: the expression calculator with the key helpers, the
	/// recursion check and the assignments the games use.
	/// </summary>
	public class Calculator : ExpressionCalculator
	{
		/// <summary>
		/// "matrix" of the key "matrix.Offset".
		/// </summary>
		public static string VariableOfKey(string key)
		{
			int dot = key.IndexOf('.');
			return dot == -1 ? key : key.Substring(0, dot);
		}

		/// <summary>
		/// "Offset" of the key "matrix.Offset".
		/// </summary>
		public static string PropertyOfKey(string key)
		{
			int dot = key.IndexOf('.');
			return dot == -1 ? "" : key.Substring(dot + 1);
		}

		/// <summary>
		/// True when no expression sets the property of the key, so it may be changed otherwise.
		/// </summary>
		public bool IsExpressionFree(string key)
		{
			return !ContainsExpression(key);
		}

		/// <summary>
		/// True when the code, given as expression of key, would read the key's own value through
		/// itself or through other expressions.
		/// </summary>
		public bool IsRecursive(string key, string code)
		{
			ExpressionTreeNode tree = ExpressionTreeNode.Parse(code, this);
			Stack pending = new Stack(ReadKeys(tree, key));
			Hashtable visited = new Hashtable();
			while (pending.Count > 0)
			{
				string readKey = (string)pending.Pop();
				if (readKey == key) return true;
				if (visited.ContainsKey(readKey)) continue;
				visited[readKey] = true;
				Expression expression = GetExpressionObject(readKey);
				if (expression != null)
				{
					foreach (string next in ReadKeys(expression.Tree, readKey))
					{
						pending.Push(next);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Computes the code relative to the key's variable and sets the key's property to it.
		/// </summary>
		public void Assign(string key, string code)
		{
			AssignValue(key, Compute(code, Variable(VariableOfKey(key))));
		}

		/// <summary>
		/// Sets the key's property to the value, converted to the property's type.
		/// </summary>
		public void AssignValue(string key, object value)
		{
			IVariable variable = Variable(VariableOfKey(key));
			if (variable == null)
			{
				throw new ArgumentException("Unknown variable '" + VariableOfKey(key) + "'");
			}
			SetProperty(variable, PropertyOfKey(key), value);
		}
	}
}
