/*
 * Finds which calculator variables a draw-order tree needs and deletes the rest, together with
 * their references and expressions. GetUsedVariables seeds a name-keyed Hashtable with the tag of
 * each draw operation in the tree. It then repeats until nothing changes, adding the source of
 * each reference that points at a used variable, each variable named in an expression owned by a
 * used variable, and each simulate element whose own expressions read a used variable. Both
 * DeleteUnusedVariables overloads walk the calculator's variables and strip each one missing from
 * that set. The app overload routes removals through an undo list and reports the result; the
 * document overload edits the document directly.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using ExpressionLib;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class DeleteUnusedVariablesAction
	{
		/// <summary>
		/// Removals go through one QuarinoHelper bound to a single undo list. That list is added to
		/// the app, its description gets the count appended and the message is shown only when at
		/// least one variable was deleted; three deletions, for example, give a description ending
		/// in " (3)".
		/// </summary>
		public static void DeleteUnusedVariables(IQuarino app)
		{
			QuarinoDocument doc = app.QuarinoDocument;
			Calculator calc = doc.Calculator;
			Hashtable isUsed = GetUsedVariables(doc.DrawOrderManager, doc);
			IVariable[] variables = calc.GetVariables();

			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.DELETE_UNUSED_VARIABLES);
			QuarinoHelper quarinoHelper = new QuarinoHelper(app, undoAction);

			int repetitions = 0;
			foreach(IVariable var in variables)
			{
				if(!isUsed.Contains(var.Name))
				{
					repetitions++;
					// References are removed before the variable itself.
					Reference[] refs = doc.ReferenceManager.GetAllReferences(var);
					foreach(Reference rt in refs)
					{
						quarinoHelper.RemoveReference(rt);
					}

					// Expressions are fetched again for each deleted variable. Keys have the form
					// name.property, so the trailing dot keeps variable 'a' from matching the
					// expressions of 'ab'.
					ExpressionLib.Expression[] exprs = doc.Calculator.GetExpressions();
					foreach(ExpressionLib.Expression expr in exprs)
					{
						if(expr.Key.StartsWith(var.Name+"."))
						{
							quarinoHelper.RemoveExpression(expr.Key);
						}
					}

					quarinoHelper.RemoveVariable(var);
				}
			}

			if(repetitions > 0)
			{
				undoAction.Description = undoAction.Description + " (" + repetitions + ")";
				quarinoHelper.Refresh();
				app.AddUndo(undoAction);

				MessageBox.Show(null, Language.Quarino.UNUSED_VARIABLES_DELETED, Language.Quarino.DELETE_UNUSED_VARIABLES, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Does the same removal as the app overload, but calls the document's managers directly,
		/// with no undo entry, refresh or message.
		/// </summary>
		public static void DeleteUnusedVariables(QuarinoDocument doc)
		{
			Calculator calc = doc.Calculator;
			Hashtable isUsed = GetUsedVariables(doc.DrawOrderManager, doc);
			IVariable[] variables = calc.GetVariables();

			int repetitions = 0;
			foreach(IVariable var in variables)
			{
				if(!isUsed.Contains(var.Name))
				{
					repetitions++;

					Reference[] refs = doc.ReferenceManager.GetAllReferences(var);
					foreach(Reference rt in refs)
					{
						doc.ReferenceManager.RemoveReference(rt);
					}

					ExpressionLib.Expression[] exprs = doc.Calculator.GetExpressions();
					foreach(ExpressionLib.Expression expr in exprs)
					{
						if(expr.Key.StartsWith(var.Name+"."))
						{
							doc.Calculator.RemoveExpression(expr.Key);
						}
					}

					doc.Calculator.RemoveChild(var);

				}
			}
		}

		/// <summary>
		/// Callers only test the returned Hashtable's keys, which are variable names; every value
		/// is true. When coll is itself a draw operation, its own tag counts as used, not just its
		/// descendants' tags.
		/// </summary>
		public static Hashtable GetUsedVariables(DrawOperationCollection coll, QuarinoDocument doc)
		{
			Calculator calc = doc.Calculator;
			Hashtable isUsed = new Hashtable();
			if(coll is IDrawOperation)
			{
				isUsed[((IDrawOperation)coll).Tag.Name] = true;
			}

			SetDrawOperationsUsed(coll, isUsed);

			IVariable[] variables = calc.GetVariables();
			ExpressionLib.Expression[] exprs = calc.GetExpressions();
			bool changed = false;
			// Each pass can add names that pull in more references, expressions or simulate
			// elements, so the loop runs until a pass adds nothing. Example: draw tag 'p' owns an
			// expression that reads 'q.y', so the first pass adds 'q'. A reference from 'r' into
			// 'q' makes the second pass add 'r', and a third pass adds nothing and ends the loop.
			do
			{
				changed = false;
				// Keys are copied to an array because SetReferenceUsed adds to isUsed, and
				// changing a Hashtable while enumerating its Keys throws.
				string[] keys = new string[isUsed.Count];
				isUsed.Keys.CopyTo(keys, 0);
				foreach(string key in keys)
				{
					string varName = key;
					if(SetReferenceUsed(calc[varName], isUsed, doc) || changed)
						changed = true;
				}

				if(SetExpressionUsed(doc, isUsed))
					changed = true;

				// A simulate element that is not yet used is pulled in if any of its own
				// expressions reads a used variable; the first matching expression is enough.
				foreach(IVariable var in variables)
				{
					if(!isUsed.Contains(var.Name) && var is ISimulateElement)
					{
						foreach(ExpressionLib.Expression expr in exprs)
						{
							if(expr.Variable == var)
							{
								if(IsSimulateExpressionUsed(expr.Tree, isUsed))
								{
									isUsed[var.Name] = true;
									changed = true;
									break;
								}
							}
						}

					}
				}
			}
			while(changed);
			return isUsed;
		}

		/// <summary>
		/// Marks the tag of every descendant, recursing into nested collections at any depth.
		/// </summary>
		private static void SetDrawOperationsUsed(DrawOperationCollection coll, Hashtable isUsed)
		{
			IDrawOperation[] drawOps = coll.GetChildren();
			foreach(IDrawOperation drawOp in drawOps)
			{
				isUsed[drawOp.Tag.Name] = true;
				if(drawOp is DrawOperationCollection)
				{
					SetDrawOperationsUsed((DrawOperationCollection)drawOp, isUsed);
				}
			}
		}

		/// <summary>
		/// Adds the FromElement name of each reference whose target is var. It returns true only if
		/// some name was new, which is what lets the outer loop stop.
		/// </summary>
		private static bool SetReferenceUsed(IVariable var, Hashtable isUsed, QuarinoDocument doc)
		{
			bool changed = false;
			Reference[] reftos = doc.ReferenceManager.GetToReferences(var);
			foreach(Reference refto in reftos)
			{
				if(!isUsed.Contains(refto.FromElement.Name))
				{
					isUsed[refto.FromElement.Name] = true;
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Reads only expressions owned by variables already marked, and marks the variables those
		/// expressions name.
		/// </summary>
		private static bool SetExpressionUsed(QuarinoDocument doc, Hashtable isUsed)
		{
			bool changed = false;
			ExpressionLib.Expression[] exprs = doc.Calculator.GetExpressions();
			foreach(ExpressionLib.Expression expr in exprs)
			{
				string varName = expr.Variable.Name;
				if(isUsed.Contains(varName))
				{
					if(SubSetExpressionUsed(expr.Tree, isUsed))
					{
						changed = true;
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// A variable node's text is either 'name' or 'name.prop', and the part before the first
		/// dot is taken as the name, so 'a.b.c' marks 'a'. Every subnode is visited even after a
		/// change, so one call marks all names in the tree.
		/// </summary>
		private static bool SubSetExpressionUsed(ExpressionLib.ExpressionTreeNode node, Hashtable isUsed)
		{
			bool changed = false;
			ExpressionLib.ExpressionTreeNode[] subNodes = node.SubNodes;

			if(node.NodeType == ExpressionLib.ExpressionTreeNode.NODE_TYPE.VARIABLE)
			{
				string text = (string)node.Value;
				int i = text.IndexOf('.');
				string unitVar = null;

				if(i == -1)
				{
					unitVar = text;
				}
				else
				{
					unitVar = text.Substring(0, i);
				}

				if(!isUsed.Contains(unitVar))
				{
					changed = true;
					isUsed[unitVar] = true;
				}
			}

			if(subNodes != null)
			{
				foreach(ExpressionLib.ExpressionTreeNode subNode in subNodes)
				{
					if(SubSetExpressionUsed(subNode, isUsed))
					{
						changed = true;
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Extracts names the same way as SubSetExpressionUsed but marks nothing. It returns true
		/// at the first variable node whose name is already used.
		/// </summary>
		private static bool IsSimulateExpressionUsed(ExpressionLib.ExpressionTreeNode node, Hashtable isUsed)
		{
			ExpressionLib.ExpressionTreeNode[] subNodes = node.SubNodes;

			if(node.NodeType == ExpressionLib.ExpressionTreeNode.NODE_TYPE.VARIABLE)
			{
				string text = (string)node.Value;
				int i = text.IndexOf('.');
				string unitVar = null;

				if(i == -1)
				{
					unitVar = text;
				}
				else
				{
					unitVar = text.Substring(0, i);
				}

				if(isUsed.Contains(unitVar))
					return true;
			}

			if(subNodes != null)
			{
				foreach(ExpressionLib.ExpressionTreeNode subNode in subNodes)
				{
					if(IsSimulateExpressionUsed(subNode, isUsed))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
