using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace ExpressionLib
{
	/// <summary>
	/// Holds the variables, the functions and the expressions of a document and computes them.
	/// A variable is read as "name", "name.Property" or, relative to the variable an expression
	/// belongs to, ".Property". While expressions run, reading a property that has an expression
	/// computes that expression first (once per pass, see ResetBuffer), so expressions are computed
	/// in the order they need each other.
	/// </summary>
	public class ExpressionCalculator : VariableSet, ICalculator, IOperatorManager
	{
		private FunctionSet m_functions = new FunctionSet();
		private Hashtable m_expressions = new Hashtable();
		private ArrayList m_expressionKeys = new ArrayList();
		private Hashtable m_keysOfVariable = new Hashtable();
		private Hashtable m_buffer = new Hashtable();
		private Hashtable m_computing = new Hashtable();
		private ExpressionExceptionCollection m_exceptions = new ExpressionExceptionCollection();
		private bool m_runExpressions = false;
		private int m_passDepth = 0;
		private int m_expressionVersion = 0;

		public ExpressionCalculator()
		{
			VariableAdded += new VariableAddedEventHandler(ExpressionCalculator_VariableAdded);
		}

		/// <summary>
		/// A variable added under a name that has expressions takes them over, so a replaced
		/// variable object is the one the expressions set.
		/// </summary>
		private void ExpressionCalculator_VariableAdded(object sender, VariableEventArgs evt)
		{
			ArrayList keys = (ArrayList)m_keysOfVariable[evt.Variable.Name];
			if (keys == null) return;
			foreach (string key in keys)
			{
				Expression expression = (Expression)m_expressions[key];
				if (expression.Variable != evt.Variable)
				{
					m_expressions[key] = new Expression(key, expression.Formula, expression.Tree, evt.Variable);
					m_expressionVersion++;
				}
			}
		}

		public FunctionSet Functions
		{
			get { return m_functions; }
		}

		public bool RunExpressions
		{
			get { return m_runExpressions; }
			set { m_runExpressions = value; }
		}

		/// <summary>
		/// The errors of the expressions computed since the collection was last cleared.
		/// </summary>
		public ExpressionExceptionCollection Exceptions
		{
			get { return m_exceptions; }
		}

		public OperatorCollection BiOperators
		{
			get { return OperatorCollection.DefaultBiOperators; }
		}

		public OperatorCollection UniOperators
		{
			get { return OperatorCollection.DefaultUniOperators; }
		}

		/// <summary>
		/// Changes whenever an expression is added or removed.
		/// </summary>
		internal int ExpressionVersion
		{
			get { return m_expressionVersion; }
		}

		#region Expressions

		/// <summary>
		/// Binds the formula to the property named by key ("variable.Property"), replacing the
		/// expression the key had. The variable must exist and the formula must parse.
		/// </summary>
		public void AddExpression(string key, string formula)
		{
			IVariable variable = Variable(Calculator.VariableOfKey(key));
			if (variable == null || key.IndexOf('.') == -1)
			{
				throw new ExpressionException("No variable property '" + key + "'", 0, 0);
			}
			ExpressionTreeNode tree = ExpressionTreeNode.Parse(formula, this);
			RemoveExpression(key);
			m_expressions[key] = new Expression(key, formula, tree, variable);
			m_expressionKeys.Add(key);
			string variableName = Calculator.VariableOfKey(key);
			ArrayList keys = (ArrayList)m_keysOfVariable[variableName];
			if (keys == null)
			{
				keys = new ArrayList();
				m_keysOfVariable[variableName] = keys;
			}
			keys.Add(key);
			m_expressionVersion++;
		}

		public void RemoveExpression(string key)
		{
			if (key == null || !m_expressions.ContainsKey(key)) return;
			m_expressions.Remove(key);
			m_expressionKeys.Remove(key);
			ArrayList keys = (ArrayList)m_keysOfVariable[Calculator.VariableOfKey(key)];
			if (keys != null) keys.Remove(key);
			m_buffer.Remove(key);
			m_expressionVersion++;
		}

		public bool ContainsExpression(string key)
		{
			return key != null && m_expressions.ContainsKey(key);
		}

		/// <summary>
		/// The formula of the key, or null.
		/// </summary>
		public string GetExpression(string key)
		{
			Expression expression = GetExpressionObject(key);
			return expression == null ? null : expression.Formula;
		}

		public Expression GetExpressionObject(string key)
		{
			if (key == null) return null;
			return (Expression)m_expressions[key];
		}

		/// <summary>
		/// All expressions in the order they were added.
		/// </summary>
		public Expression[] GetExpressions()
		{
			Expression[] expressions = new Expression[m_expressionKeys.Count];
			for (int i = 0; i < expressions.Length; i++)
			{
				expressions[i] = (Expression)m_expressions[m_expressionKeys[i]];
			}
			return expressions;
		}

		public override void Clear()
		{
			base.Clear();
			m_expressions.Clear();
			m_expressionKeys.Clear();
			m_keysOfVariable.Clear();
			m_buffer.Clear();
			m_expressionVersion++;
		}

		#endregion

		#region Computing

		/// <summary>
		/// Parses and computes the code; errors throw an ExpressionException.
		/// </summary>
		public object Compute(string code)
		{
			return Compute(code, null);
		}

		/// <summary>
		/// Parses and computes the code, reading ".Property" from relative.
		/// </summary>
		public object Compute(string code, IVariable relative)
		{
			return ExpressionTreeNode.Parse(code, this).Calc(this, relative, null);
		}

		/// <summary>
		/// Forgets which expressions were computed, so the next reads compute them again.
		/// </summary>
		public void ResetBuffer()
		{
			m_buffer.Clear();
		}

		/// <summary>
		/// Computes the given expressions (Expression objects or keys) once and sets their
		/// properties; errors are collected in Exceptions.
		/// </summary>
		public void ComputeExpressions(ICollection expressions)
		{
			ResetBuffer();
			m_passDepth++;
			try
			{
				foreach (object item in expressions)
				{
					Expression expression = item as Expression;
					if (expression == null && item is string)
					{
						expression = GetExpressionObject((string)item);
					}
					if (expression == null) continue;
					try
					{
						ComputeExpression(expression);
					}
					catch (ExpressionException exc)
					{
						m_exceptions.Add(exc);
					}
				}
			}
			finally
			{
				m_passDepth--;
			}
		}

		/// <summary>
		/// Computes one expression, unless it was computed since ResetBuffer or is being computed,
		/// and sets the property. Errors throw an ExpressionException whose Key is the expression's.
		/// </summary>
		private void ComputeExpression(Expression expression)
		{
			string key = expression.Key;
			if (m_buffer.ContainsKey(key) || m_computing.ContainsKey(key)) return;
			m_computing[key] = true;
			try
			{
				object value = expression.Tree.Calc(this, expression.Variable, null);
				try
				{
					SetProperty(expression.Variable, expression.PropName, value);
				}
				catch (Exception e)
				{
					if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
					throw new ExpressionException(e.Message, 0, expression.Formula.Length);
				}
			}
			catch (ExpressionException exc)
			{
				if (exc.Key == null) exc.Key = key;
				throw;
			}
			finally
			{
				m_computing.Remove(key);
				m_buffer[key] = true;
			}
		}

		/// <summary>
		/// Reads "name", "name.Property[.Property...]" or ".Property" of relative. While expressions
		/// run, the expressions of what is read are computed first.
		/// </summary>
		public object ComputeVariable(string varName, IVariable relative)
		{
			IVariable owner;
			string path;
			if (varName.StartsWith("."))
			{
				if (relative == null)
				{
					throw new Exception("'" + varName + "' needs a variable it belongs to");
				}
				owner = relative;
				path = varName.Substring(1);
			}
			else
			{
				int dot = varName.IndexOf('.');
				string name = dot == -1 ? varName : varName.Substring(0, dot);
				owner = Variable(name);
				if (owner == null)
				{
					throw new Exception("Unknown variable '" + name + "'");
				}
				if (dot == -1)
				{
					ComputeExpressionsOf(name);
					return owner;
				}
				path = varName.Substring(dot + 1);
			}

			string[] properties = path.Split('.');
			ComputeExpressionOf(owner.Name + "." + properties[0]);
			object value = owner;
			foreach (string property in properties)
			{
				if (value == null)
				{
					throw new Exception("'" + varName + "' has no value");
				}
				PropertyInfo info = value.GetType().GetProperty(property);
				if (info == null || !info.CanRead)
				{
					throw new Exception("'" + varName + "': no property '" + property + "'");
				}
				value = info.GetValue(value, null);
			}
			return value;
		}

		private void ComputeExpressionOf(string key)
		{
			if (!m_runExpressions && m_passDepth == 0) return;
			Expression expression = (Expression)m_expressions[key];
			if (expression == null) return;
			try
			{
				ComputeExpression(expression);
			}
			catch (ExpressionException exc)
			{
				// Reported at the place that reads the property, by its caller.
				throw new Exception(exc.ToString());
			}
		}

		private void ComputeExpressionsOf(string variableName)
		{
			ArrayList keys = (ArrayList)m_keysOfVariable[variableName];
			if (keys == null) return;
			foreach (string key in (ArrayList)keys.Clone())
			{
				ComputeExpressionOf(key);
			}
		}

		/// <summary>
		/// Sets the property of the variable, converting numbers, texts and truth values to the
		/// property's type.
		/// </summary>
		internal static void SetProperty(IVariable variable, string property, object value)
		{
			PropertyInfo info = variable.GetType().GetProperty(property);
			if (info == null || !info.CanWrite)
			{
				throw new Exception("'" + variable.Name + "' has no settable property '" + property + "'");
			}
			info.SetValue(variable, ConvertTo(value, info.PropertyType), null);
		}

		private static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type.IsEnum)
			{
				return Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
			}
			throw new InvalidCastException("A " + value.GetType().Name + " can not be used as " + type.Name);
		}

		#endregion

		#region Dependencies

		/// <summary>
		/// The expression keys ("variable.Property") the tree of the expression with ownerKey reads
		/// directly. Reading its own property through ".Property" reads the value it had before and
		/// is left out.
		/// </summary>
		internal ArrayList ReadKeys(ExpressionTreeNode tree, string ownerKey)
		{
			ArrayList keys = new ArrayList();
			CollectReadKeys(tree, ownerKey, keys);
			return keys;
		}

		private void CollectReadKeys(ExpressionTreeNode node, string ownerKey, ArrayList keys)
		{
			if (node.NodeType == ExpressionTreeNode.NODE_TYPE.VARIABLE)
			{
				string name = (string)node.Value;
				bool relative = name.StartsWith(".");
				if (relative)
				{
					name = Calculator.VariableOfKey(ownerKey) + name;
				}
				int dot = name.IndexOf('.');
				if (dot == -1)
				{
					ArrayList variableKeys = (ArrayList)m_keysOfVariable[name];
					if (variableKeys != null)
					{
						foreach (string key in variableKeys)
						{
							if (key != ownerKey) keys.Add(key);
						}
					}
				}
				else
				{
					int next = name.IndexOf('.', dot + 1);
					string key = next == -1 ? name : name.Substring(0, next);
					if (!(relative && key == ownerKey)) keys.Add(key);
				}
			}
			foreach (ExpressionTreeNode subNode in node.SubNodes)
			{
				CollectReadKeys(subNode, ownerKey, keys);
			}
		}

		#endregion
	}
}
