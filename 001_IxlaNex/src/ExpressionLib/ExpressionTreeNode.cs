/*
 * Parses expression text into a tree of constant, variable, function and operator nodes and
 * computes that tree. Parse runs the nested Parser, which walks the text with a single position
 * and takes its operators from the calculator when it is an IOperatorManager, or else from the
 * defaults. Each node records the column and length of its own text. Calc walks the tree:
 * constants return their value, variables are read through the calculator, and function and
 * operator nodes look up the function named by Value. A failure inside Calc becomes an
 * ExpressionException carrying the failing node's span.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ExpressionLib
{
	/// <summary>
	/// One node of a parsed expression. Expressions are written as numbers (1.5 or 1,5), strings in
	/// double quotes ("" inside for a quote), variables ("p1", "p1.Pos", ".Rotate" for a property of
	/// the relative variable), function calls with arguments separated by ';' ("Max(a;b)") and the
	/// operators of OperatorCollection; operator nodes name the function they call.
	/// </summary>
	public class ExpressionTreeNode
	{
		/// <summary>
		/// Calc handles CONSTANT and VARIABLE on their own; FUNCTION and OPERATOR share the default
		/// branch, since both name a function.
		/// </summary>
		public enum NODE_TYPE
		{
			CONSTANT,
			VARIABLE,
			FUNCTION,
			OPERATOR
		}

		/// <summary>
		/// One shared empty array, so SubNodes is never null and callers can loop over it without
		/// checks.
		/// </summary>
		private static readonly ExpressionTreeNode[] s_noNodes = new ExpressionTreeNode[0];

		private NODE_TYPE m_nodeType;
		private object m_value;
		private ExpressionTreeNode[] m_subNodes;
		/// <summary>
		/// Offsets into the whole expression text; Calc and the parser pass them to
		/// ExpressionException to mark the faulty span.
		/// </summary>
		private int m_column;
		private int m_length;

		public ExpressionTreeNode(NODE_TYPE nodeType, object value, ExpressionTreeNode[] subNodes, int column, int length)
		{
			m_nodeType = nodeType;
			m_value = value;
			m_subNodes = subNodes == null ? s_noNodes : subNodes;
			m_column = column;
			m_length = length;
		}

		public NODE_TYPE NodeType
		{
			get { return m_nodeType; }
		}

		/// <summary>
		/// The constant, the variable name, or the name of the function a function or operator node
		/// calls.
		/// </summary>
		public object Value
		{
			get { return m_value; }
		}

		/// <summary>
		/// The arguments of a function or operator node; empty for the other nodes.
		/// </summary>
		public ExpressionTreeNode[] SubNodes
		{
			get { return m_subNodes; }
		}

		/// <summary>
		/// Parses the code into a tree; a syntax error throws an ExpressionException spanning the
		/// faulty text. Functions are looked up only when the tree is computed.
		/// </summary>
		public static ExpressionTreeNode Parse(string code, ICalculator calc)
		{
			return new Parser(code, calc).ParseAll();
		}

		/// <summary>
		/// Computes the node. Variables are read through calc relative to the given variable;
		/// functions that implement IIntelligenceFunction receive the unevaluated argument nodes.
		/// Any failure is reported as an ExpressionException spanning this node's text.
		/// </summary>
		public object Calc(ICalculator calc, IVariable relative, IFunction caller)
		{
			try
			{
				switch (m_nodeType)
				{
					case NODE_TYPE.CONSTANT:
						return m_value;
					case NODE_TYPE.VARIABLE:
						// The name is passed as parsed, including a leading '.' for a property of
						// relative.
						return calc.ComputeVariable((string)m_value, relative);
					default:
						IFunction function = calc.Functions.Item((string)m_value);
						if (function == null)
						{
							throw new ExpressionException("Unknown function '" + m_value + "'", m_column, m_length);
						}
						if (function is IIntelligenceFunction)
						{
							return ((IIntelligenceFunction)function).Run(m_subNodes, calc, relative);
						}
						return function.Run(CalcAll(m_subNodes, calc, relative, function));
				}
			}
			catch (ExpressionException)
			{
				// An ExpressionException from a sub-node already carries that sub-node's narrower
				// span, which wrapping it again here would widen to this node.
				throw;
			}
			catch (Exception e)
			{
				Exception inner = e;
				// Property reads and writes done through reflection wrap their errors in
				// TargetInvocationException; unwrapping shows the real message.
				while (inner is TargetInvocationException && inner.InnerException != null)
				{
					inner = inner.InnerException;
				}
				string message = inner.Message;
				// Reading past the argument array means the call got too few arguments: "Ceil()"
				// reads @params[0] of an empty array and reports "Too few arguments for 'Ceil'".
				if (inner is IndexOutOfRangeException && m_nodeType != NODE_TYPE.VARIABLE)
				{
					message = "Too few arguments for '" + m_value + "'";
				}
				throw new ExpressionException(message, m_column, m_length);
			}
		}

		/// <summary>
		/// Computes each of the nodes, for functions that need all their arguments as values.
		/// </summary>
		public static object[] CalcAll(ExpressionTreeNode[] nodes, ICalculator calc, IVariable relative, IFunction caller)
		{
			object[] values = new object[nodes.Length];
			for (int i = 0; i < values.Length; i++)
			{
				// Arguments are computed left to right; the first failure stops the loop and
				// propagates.
				values[i] = nodes[i].Calc(calc, relative, caller);
			}
			return values;
		}

		/// <summary>
		/// Recursive descent parser over the expression text; binary operators are read by
		/// precedence climbing.
		/// </summary>
		private class Parser
		{
			private string m_code;
			private int m_pos;
			private OperatorCollection m_biOperators;
			private OperatorCollection m_uniOperators;

			public Parser(string code, ICalculator calc)
			{
				// A null text becomes empty, which ParseAll rejects as an empty expression.
				m_code = code == null ? "" : code;
				IOperatorManager manager = calc as IOperatorManager;
				m_biOperators = manager != null ? manager.BiOperators : OperatorCollection.DefaultBiOperators;
				m_uniOperators = manager != null ? manager.UniOperators : OperatorCollection.DefaultUniOperators;
			}

			public ExpressionTreeNode ParseAll()
			{
				SkipSpace();
				// Empty or whitespace-only text throws with a span over the whole text.
				if (m_pos >= m_code.Length)
				{
					throw new ExpressionException("The expression is empty", 0, m_code.Length);
				}
				ExpressionTreeNode node = ParseBinary(0);
				SkipSpace();
				// Text left over after a complete expression is an error; in "1 2" no operator
				// matches '2', so the error points at column 2.
				if (m_pos < m_code.Length)
				{
					throw Error("Unexpected '" + m_code[m_pos] + "'");
				}
				return node;
			}

			private ExpressionTreeNode ParseBinary(int minLevel)
			{
				ExpressionTreeNode left = ParseUnary();
				while (true)
				{
					SkipSpace();
					if (m_pos >= m_code.Length) break;
					int op = m_biOperators.Match(m_code, m_pos);
					// An operator below minLevel ends this call; a caller with a lower minLevel
					// then takes it.
					if (op == -1 || m_biOperators.Level(op) < minLevel) break;
					m_pos += m_biOperators.Symbol(op).Length;
					// The right side only takes operators of a higher level, so operators of equal
					// level group to the left: in "1 op 2 op 3" the inner call stops at the second
					// op, and the loop builds (1 op 2) op 3.
					ExpressionTreeNode right = ParseBinary(m_biOperators.Level(op) + 1);
					// The span runs from the left operand's start to the right operand's end; a
					// left operand at column 0 and a right one at column 4 with length 2 give
					// length 6.
					left = new ExpressionTreeNode(NODE_TYPE.OPERATOR, m_biOperators.FunctionName(op),
						new ExpressionTreeNode[] { left, right }, left.m_column, right.m_column + right.m_length - left.m_column);
				}
				return left;
			}

			private ExpressionTreeNode ParseUnary()
			{
				SkipSpace();
				if (m_pos >= m_code.Length)
				{
					throw Error("A value is missing");
				}
				// Unary operators are tried before primaries and recurse, so several can stack;
				// the span runs from the operator to the end of its operand.
				int op = m_uniOperators.Match(m_code, m_pos);
				if (op != -1)
				{
					int start = m_pos;
					m_pos += m_uniOperators.Symbol(op).Length;
					ExpressionTreeNode operand = ParseUnary();
					return new ExpressionTreeNode(NODE_TYPE.OPERATOR, m_uniOperators.FunctionName(op),
						new ExpressionTreeNode[] { operand }, start, operand.m_column + operand.m_length - start);
				}
				return ParsePrimary();
			}

			private ExpressionTreeNode ParsePrimary()
			{
				// ParseUnary has already checked that text remains, so m_pos indexes a character.
				char c = m_code[m_pos];
				if (c == '(')
				{
					m_pos++;
					// Parentheses make no node of their own; the inner node keeps its span,
					// without the parentheses.
					ExpressionTreeNode node = ParseBinary(0);
					Expect(')');
					return node;
				}
				// A '.' before a digit starts a number (".5"); any other '.' starts a relative
				// name (".Rotate").
				if (char.IsDigit(c) || (c == '.' && m_pos + 1 < m_code.Length && char.IsDigit(m_code[m_pos + 1])))
				{
					return ParseNumber();
				}
				if (c == '"')
				{
					return ParseString();
				}
				if (c == '.' || c == '_' || char.IsLetter(c))
				{
					return ParseName();
				}
				throw Error("Unexpected '" + c + "'");
			}

			private ExpressionTreeNode ParseNumber()
			{
				int start = m_pos;
				SkipDigits();
				// A comma is taken as the decimal point, then replaced by '.' for the
				// invariant-culture parse, so "1,5" is 1.5; this does not clash with argument
				// lists, which use ';'.
				if (m_pos < m_code.Length && (m_code[m_pos] == '.' || m_code[m_pos] == ','))
				{
					m_pos++;
					SkipDigits();
				}
				if (m_pos < m_code.Length && (m_code[m_pos] == 'E' || m_code[m_pos] == 'e'))
				{
					int exponent = m_pos;
					m_pos++;
					if (m_pos < m_code.Length && (m_code[m_pos] == '+' || m_code[m_pos] == '-')) m_pos++;
					if (m_pos >= m_code.Length || !char.IsDigit(m_code[m_pos]))
					{
						// The position is set back to the 'e', so in "2e+" the error points at
						// column 1.
						m_pos = exponent;
						throw Error("Malformed number");
					}
					SkipDigits();
				}
				string text = m_code.Substring(start, m_pos - start).Replace(',', '.');
				double value;
				// A number directly followed by a letter, '.' or '_' is rejected, with the span
				// taking in that character: "1.2.3" errors at column 0 with length 4, "2x" with
				// length 2.
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
					|| (m_pos < m_code.Length && (char.IsLetter(m_code[m_pos]) || m_code[m_pos] == '.' || m_code[m_pos] == '_')))
				{
					throw new ExpressionException("Malformed number", start, m_pos - start + 1);
				}
				return new ExpressionTreeNode(NODE_TYPE.CONSTANT, value, null, start, m_pos - start);
			}

			private ExpressionTreeNode ParseString()
			{
				int start = m_pos;
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				// Steps over the opening quote.
				m_pos++;
				while (true)
				{
					if (m_pos >= m_code.Length)
					{
						// An unclosed text spans from its opening quote to the end of the
						// expression.
						throw new ExpressionException("The text is not closed with '\"'", start, m_code.Length - start);
					}
					char c = m_code[m_pos++];
					if (c == '"')
					{
						// A doubled quote stands for one quote character, so the source "a""b"
						// inside quotes yields a"b.
						if (m_pos < m_code.Length && m_code[m_pos] == '"')
						{
							text.Append('"');
							m_pos++;
						}
						else break;
					}
					else text.Append(c);
				}
				// The span includes both quotes; the value does not.
				return new ExpressionTreeNode(NODE_TYPE.CONSTANT, text.ToString(), null, start, m_pos - start);
			}

			private ExpressionTreeNode ParseName()
			{
				int start = m_pos;
				// Dots are part of the name, so a whole path such as "p1.Pos" becomes one variable
				// node.
				while (m_pos < m_code.Length && (char.IsLetterOrDigit(m_code[m_pos]) || m_code[m_pos] == '_' || m_code[m_pos] == '.'))
				{
					m_pos++;
				}
				string name = m_code.Substring(start, m_pos - start);
				// Rejects names such as "p1." or "p1..Pos"; a lone "." is caught by EndsWith
				// before name[1] would be read.
				if (name.EndsWith(".") || name.IndexOf("..") != -1 || char.IsDigit(name[name[0] == '.' ? 1 : 0]))
				{
					throw new ExpressionException("Malformed name '" + name + "'", start, name.Length);
				}
				// Space is allowed between a function name and its '('.
				SkipSpace();
				if (m_pos < m_code.Length && m_code[m_pos] == '(')
				{
					if (name.IndexOf('.') != -1)
					{
						throw new ExpressionException("'" + name + "' is no function name", start, name.Length);
					}
					m_pos++;
					System.Collections.ArrayList args = new System.Collections.ArrayList();
					SkipSpace();
					// "F()" gives a function node with no sub-nodes.
					if (m_pos < m_code.Length && m_code[m_pos] == ')')
					{
						m_pos++;
					}
					else
					{
						while (true)
						{
							// Each argument is a full expression; after it, ';' starts the next
							// and anything else must be ')', so "F(1;)" fails at ')' with
							// "Unexpected ')'".
							args.Add(ParseBinary(0));
							SkipSpace();
							if (m_pos < m_code.Length && m_code[m_pos] == ';')
							{
								m_pos++;
								continue;
							}
							Expect(')');
							break;
						}
					}
					ExpressionTreeNode[] subNodes = (ExpressionTreeNode[])args.ToArray(typeof(ExpressionTreeNode));
					// The span runs from the name to the closing ')'.
					return new ExpressionTreeNode(NODE_TYPE.FUNCTION, name, subNodes, start, m_pos - start);
				}
				// The span covers the name only, without the spaces skipped after it.
				return new ExpressionTreeNode(NODE_TYPE.VARIABLE, name, null, start, name.Length);
			}

			private void Expect(char c)
			{
				SkipSpace();
				if (m_pos >= m_code.Length || m_code[m_pos] != c)
				{
					throw Error("'" + c + "' expected");
				}
				m_pos++;
			}

			private ExpressionException Error(string message)
			{
				// The error marks the current character, or has length 0 when the text has ended.
				return new ExpressionException(message, m_pos, m_pos < m_code.Length ? 1 : 0);
			}

			private void SkipDigits()
			{
				while (m_pos < m_code.Length && char.IsDigit(m_code[m_pos])) m_pos++;
			}

			private void SkipSpace()
			{
				while (m_pos < m_code.Length && char.IsWhiteSpace(m_code[m_pos])) m_pos++;
			}
		}
	}
}
