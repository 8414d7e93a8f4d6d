/*
 * Exports the selected draw-order collection into a separate document file. StartAction offers an
 * export button only when the selected draw operation is a collection tagged with the selected
 * variable, and otherwise shows a help text. ExportDrawOperation and Export both copy the document
 * and find the variables the selected collection needs with
 * DeleteUnusedVariablesAction.GetUsedVariables. They then make that collection the copy's only
 * draw-order entry and strip every other variable with its references and expressions. Export also
 * saves the result through a save dialog.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using ExpressionLib;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class ExportQuarinoAction : IQuarinoAction
	{
		private string m_selectedVariable;
		private QuarinoActionsControl m_actionsControl;
		private HelpStepControl m_helpStep;
		private ButtonStepControl m_exportStep;
		private IDrawOperation m_selectedDraw;

		public ExportQuarinoAction()
		{
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get
			{
				return m_actionsControl;
			}
			set
			{
				m_actionsControl = value;
			}
		}

		public string SelectedVariable
		{
			get
			{
				return m_selectedVariable;
			}
			set
			{
				m_selectedVariable = value;
			}
		}

		public void StartAction()
		{
			IDrawOperation selectedDraw = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;

			if(selectedDraw != null && selectedDraw.Tag.Name == m_selectedVariable && selectedDraw is DrawOperationCollection)
			{
				// The selection is stored because Export runs later, on a button click, when the
				// draw-order selection may have changed.
				m_selectedDraw = selectedDraw;
				m_exportStep = new ButtonStepControl();
				m_exportStep.ButtonText = Language.Menu.EXPORT;
				m_exportStep.ButtonClicked += new EventHandler(m_exportStep_ButtonClicked);
				m_actionsControl.PushControl(m_exportStep);
			}
			else
			{
				m_helpStep = new HelpStepControl();
				m_helpStep.HelpText = Language.Quarino.SELECT_THE_VARIABLE_UNDER_DRAW_ELEMENTS;
				m_actionsControl.PushControl(m_helpStep);
			}

		}
		#region Events

		private void m_exportStep_ButtonClicked(object sender, EventArgs e)
		{
			Export();
		}


		#endregion Events
		/// <summary>
		/// Returns the trimmed copy without writing anything to disk. selectedDrawOperation must be
		/// a DrawOperationCollection, or the cast throws.
		/// </summary>
		public static QuarinoDocument ExportDrawOperation(QuarinoDocument oldDoc, IDrawOperation selectedDrawOperation)
		{
			// Only copy the selected variable
			QuarinoDocument newDoc = oldDoc.Copy();
			DrawOperationCollection selectedDoc = (DrawOperationCollection)selectedDrawOperation;
			// Usage is keyed by name, so names taken from the selected collection are then matched
			// against the copy's calculator.
			Hashtable isUsed = DeleteUnusedVariablesAction.GetUsedVariables(selectedDoc, newDoc);
			newDoc.DrawOrderManager.Clear();
			// The selected operation is copied against the copy's calculator and becomes its only
			// root entry.
			newDoc.DrawOrderManager.AddChild(selectedDrawOperation.Copy(newDoc.Calculator));

			IVariable[] variables = newDoc.Calculator.GetVariables();
			int repetitions = 0;
			foreach(IVariable var in variables)
			{
				if(!isUsed.Contains(var.Name))
				{
					repetitions++;
					Reference[] refs = newDoc.ReferenceManager.GetAllReferences(var);
					foreach(Reference rt in refs)
					{
						newDoc.ReferenceManager.RemoveReference(rt);
					}

					ExpressionLib.Expression[] exprs = newDoc.Calculator.GetExpressions();
					foreach(ExpressionLib.Expression expr in exprs)
					{
						// The trailing dot keeps variable 'a' from removing the expressions of
						// 'ab'.
						if(expr.Key.StartsWith(var.Name+"."))
						{
							newDoc.Calculator.RemoveExpression(expr.Key);
						}
					}
					newDoc.Calculator.RemoveChild(var);

				}
			}

			return newDoc;
		}

		private void Export()
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;
			
			// Only copy the selected variable
			QuarinoDocument newDoc = doc.Copy();
			// Performs the same trimming as ExportDrawOperation, using the selection StartAction
			// stored.
			IDrawOperation selectedDraw = m_selectedDraw;
			DrawOperationCollection selectedDoc = (DrawOperationCollection)selectedDraw;
			Hashtable isUsed = DeleteUnusedVariablesAction.GetUsedVariables(selectedDoc, newDoc);
			newDoc.DrawOrderManager.Clear();
			newDoc.DrawOrderManager.AddChild(selectedDraw.Copy(newDoc.Calculator));

			IVariable[] variables = newDoc.Calculator.GetVariables();
			int repetitions = 0;
			foreach(IVariable var in variables)
			{
				if(!isUsed.Contains(var.Name))
				{
					repetitions++;
					Reference[] refs = newDoc.ReferenceManager.GetAllReferences(var);
					foreach(Reference rt in refs)
					{
						newDoc.ReferenceManager.RemoveReference(rt);
					}

					ExpressionLib.Expression[] exprs = newDoc.Calculator.GetExpressions();
					foreach(ExpressionLib.Expression expr in exprs)
					{
						if(expr.Key.StartsWith(var.Name+"."))
						{
							newDoc.Calculator.RemoveExpression(expr.Key);
						}
					}
					newDoc.Calculator.RemoveChild(var);

				}
			}


			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = FileFilter.QUARINO_FILTER;
			// Cancelling the dialog saves nothing, and a failed save is shown as an error message
			// instead of being rethrown.
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
					newDoc.SaveToFile(dlg.FileName);
				}
				catch(Exception ex)
				{
					MessageBox.Show(null, ex.Message, Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// This runs whether or not the file was saved.
			m_actionsControl.AddVariable(m_selectedVariable);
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
		/// Adds the source name of each reference into var, and returns true only when some name
		/// was new.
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
		/// Reads expressions owned by marked variables and marks the variables they name.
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
		/// Takes the part of a variable node's text before the first dot as the name, so 'a.b'
		/// marks 'a', and visits every subnode even after a change.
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
	}
}
