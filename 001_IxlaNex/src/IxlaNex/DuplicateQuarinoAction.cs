/*
 * Duplicates the selected variable, either alone or, when it is also the tag of the selected draw
 * operation, together with that operation's whole subtree. StartAction shows a name step, preceded
 * by a type step when the selected draw operation matches. The type step's Next swaps in the name
 * step, and the name step's Next runs Duplicate. Duplicating draw elements first copies the tree
 * into a map from old to new variables, then recreates references and expressions for every mapped
 * pair. Each path gathers its changes in one undo list and adds it to the app at the end.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using ExpressionLib;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class DuplicateQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		private DuplicateTypeStepControl m_duplicateTypeStep;
		private NameStepControl m_duplicateStep;

		public DuplicateQuarinoAction()
		{
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get {return m_actionsControl;}
			set {m_actionsControl = value;}
		}

		public string SelectedVariable
		{
			get { return m_selectedVariable;}
			set { m_selectedVariable = value;}
		}

		public void StartAction()
		{
			IDrawOperation selectedDraw = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
			// The name step is built in both branches because Duplicate reads its NewName
			// whichever path ran.
			m_duplicateStep = new NameStepControl();
            m_duplicateStep.SetVariable(m_selectedVariable, m_actionsControl.App.QuarinoDocument.Calculator);
			m_duplicateStep.NextButtonText = Language.Quarino.DUPLICATE;
			m_duplicateStep.NextClicked += new EventHandler(m_duplicateStep_NextClicked);
			// The type choice is offered only when the selected draw operation is tagged with this
			// variable. Otherwise m_duplicateTypeStep stays null and Duplicate makes a plain
			// variable copy.
			if (selectedDraw != null && selectedDraw.Tag.Name == m_selectedVariable)
			{
				m_duplicateTypeStep = new DuplicateTypeStepControl();
				m_duplicateTypeStep.NextClicked += new EventHandler(m_duplicateTypeStep_NextClicked);
				m_actionsControl.PushControl(m_duplicateTypeStep);
			}
			else // only duplicate variable
			{
				m_actionsControl.PushControl(m_duplicateStep);
			}
		}
		#region Events

		private void m_duplicateStep_NextClicked(object sender, EventArgs e)
		{
			Duplicate();
		}
		#endregion Events

		private void Duplicate()
		{
			if(m_duplicateTypeStep != null && m_duplicateTypeStep.DuplicateType == DuplicateTypeStepControl.DUPLICATE_TYPE.DRAW_ELEMENTS)
			{
				DuplicateDrawElements();
			}
			else
			{
				DuplicateVariable();
			}
		}

		private void DuplicateDrawElements()
		{
			IQuarino app = m_actionsControl.App;
			IDrawOperation selectedDraw = app.DrawOrderControl.SelectedDrawOperation;
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
			// The selection is checked again because it can change after StartAction. If it no
			// longer matches, only the actions view is refreshed.
			if(selectedDraw != null && selectedDraw.Tag.Name == m_selectedVariable)
			{
				Hashtable objMap = new Hashtable();
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.DUPLICATE + " '" + selectedDraw.Tag.Name + "'");
				QuarinoHelper quarinoHelper = new QuarinoHelper(app, undoAction);
				DrawOperationCollection parent = doc.DrawOrderManager.GetParent(selectedDraw);
				// At the top level the old and new parents are the same, so the copy is inserted
				// right after the original. objMap collects each old-to-new variable pair for the
				// next step.
				IDrawOperation newDraw = SubDuplicateDrawElements(selectedDraw, m_duplicateStep.NewName, parent, parent, doc, undoAction, app, objMap);

				DuplicateReferencesAndExpressions(app, objMap, undoAction);

				quarinoHelper.SelectDrawOperation(newDraw);
				quarinoHelper.SelectVariable(newDraw.Tag);

				undoAction.AddSubAction(new RefreshVariablesSubAction(app));
				undoAction.AddSubAction(new RefreshDrawOrderSubAction(app));

				quarinoHelper.Refresh();
				app.AddUndo(undoAction);
				m_actionsControl.AddVariable(newDraw.Tag.Name);
			}
			else
			{
				m_actionsControl.RefreshData();
			}
		}

		/// <summary>
		/// This runs after the whole tree is copied, so every mapped variable already exists. Each
		/// reference into an old variable is recreated into its copy; its source becomes the
		/// source's copy when one exists and otherwise stays the original.
		/// </summary>
		private void DuplicateReferencesAndExpressions(IQuarino app, Hashtable objMap, UndoSubUndoListAction undoAction)
		{
			QuarinoDocument doc = app.QuarinoDocument;
			foreach(DictionaryEntry var in objMap)
			{
				IVariable oldVar = (IVariable)var.Key;
				IVariable newVar = (IVariable)var.Value;

				Reference[] refs = app.QuarinoDocument.ReferenceManager.GetToReferences(oldVar);
				foreach(Reference oldRef in refs)
				{
					IVariable newFromVar = oldRef.FromElement;
					if(objMap[newFromVar] != null)
						newFromVar = (IVariable)objMap[newFromVar];
					
					Reference newRef = new Reference(newVar, oldRef.ToProp, newFromVar, oldRef.FromProp);
					app.QuarinoDocument.ReferenceManager.AddReference(newRef);
					undoAction.AddSubUndo(new AddReferenceSubUndo(app, app.QuarinoDocument, newRef));
				}
			}

			ExpressionLib.Expression[] exprs = doc.Calculator.GetExpressions();
			foreach(ExpressionLib.Expression expr in exprs)
			{
				foreach(DictionaryEntry var in objMap)
				{
					IVariable oldVar = (IVariable)var.Key;
					IVariable newVar = (IVariable)var.Value;
					// Each matching expression is re-added under the new variable's name. Every
					// mapped old name is then passed to RenameExpression with its new name.
					if(expr.Key.StartsWith(oldVar.Name+"."))
					{
						string newKey = newVar.Name + '.' + expr.PropName;
						doc.Calculator.AddExpression(newKey, expr.Formula);

						foreach(DictionaryEntry renameEntry in objMap)
						{
							string oldVarName = ((IVariable)renameEntry.Key).Name;
							string newVarName = ((IVariable)renameEntry.Value).Name;

							VariableSetControl.RenameExpression(doc.Calculator, doc.Calculator.GetExpressionObject(newKey), oldVarName, newVarName);
						}

						// The formula is read back after the renames so the undo entry holds the
						// resulting text.
						string newFormula = doc.Calculator.GetExpression(newKey);
						undoAction.AddSubUndo(new AddExpressionSubUndo(app, newKey, newFormula, null));
					}
				}
			}
		}

		/// <summary>
		/// A variable already in objMap is reused rather than copied again, so each old variable
		/// gets one copy. When newParent equals oldParent the copy is inserted right after op;
		/// otherwise it is appended to newParent, which keeps children in source order.
		/// </summary>
		private IDrawOperation SubDuplicateDrawElements(IDrawOperation op, string newName, DrawOperationCollection newParent, DrawOperationCollection oldParent, QuarinoDocument doc, UndoSubUndoListAction undoAction, IQuarino app, Hashtable objMap)
		{
			IVariable oldVar = op.Tag;
			IVariable newVar = null;
			if(objMap.Contains(oldVar))
			{
				newVar = (IVariable)objMap[oldVar];
			}
			else
			{
				newVar = oldVar.Copy();
				newVar.Name = newName;
				doc.Calculator.AddNew(newVar);
				objMap[oldVar] = newVar;
				undoAction.AddSubUndo(new AddVariableSubUndo(app, newVar));
			}
			
			IDrawOperation newDraw = DrawOrderManager.GetStandardDrawOperation(newVar);

			if(newParent == oldParent)
			{
				int index = oldParent.IndexOf(op) + 1;
				newParent.Insert(index, newDraw);
			}
			else
			{
				newParent.AddChild(newDraw);
			}
			undoAction.AddSubUndo(new AddDrawOperationSubUndo(app, doc, newDraw, false));

			if(	newDraw is DrawOperationCollection && op is DrawOperationCollection)
			{
				DrawOperationCollection opColl = (DrawOperationCollection)op;
				IDrawOperation[] children = opColl.GetChildren();
				foreach(IDrawOperation child in children)
				{
					// Children get a name generated from their base name; the name entered by the
					// user is used only for the root.
					SubDuplicateDrawElements(child, doc.Calculator.GenerateNewName(Utils.GetBaseName(child.Tag.Name)), (DrawOperationCollection)newDraw, opColl, doc, undoAction, app, objMap);
				}
			}
			
			return newDraw;

		}
		private void DuplicateVariable()
		{
			IQuarino app = m_actionsControl.App;
			Calculator calculator = app.QuarinoDocument.Calculator;
			IVariable var = app.QuarinoDocument.Calculator[m_selectedVariable];

			IVariable newVar = var.Copy();
			string newName = m_duplicateStep.NewName;
            // When the name is already taken, nothing is added and no undo is recorded.
            if (calculator.Variable(newName) == null)
			{
                UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.DUPLICATE + " '" + var.Name + "'");
			    QuarinoHelper quarinoHelper = new QuarinoHelper(app, undoAction);

				newVar.Name = newName;
			    quarinoHelper.AddVariable(newVar);
				
				// add the references
				Reference[] refs = app.QuarinoDocument.ReferenceManager.GetToReferences(var);
				foreach(Reference oldRef in refs)
				{
					IVariable varFrom = oldRef.FromElement;
					// A reference from the variable to itself is redirected to the copy; any other
					// source is kept.
					if(object.ReferenceEquals(oldRef.FromElement, var))
						varFrom = newVar;
					Reference newRef = new Reference(newVar, oldRef.ToProp, varFrom, oldRef.FromProp);
					quarinoHelper.AddReference(newRef);
				}
				
				// add the expressions
				ExpressionLib.Expression[] exprs = calculator.GetExpressions();
				foreach(ExpressionLib.Expression expr in exprs)
				{
					if(expr.Key.StartsWith(var.Name+"."))
					{
						string newKey = newName + '.' + expr.PropName;
						// An expression for which IsRecursive reports true under the new key is
						// not copied.
						if(! calculator.IsRecursive(newKey, expr.Formula))
						{
							quarinoHelper.AddExpression(newKey, expr.Formula);
						}
					}
				}

				quarinoHelper.SelectVariable(newVar);
				quarinoHelper.Refresh();
 				app.AddUndo(undoAction);
				m_actionsControl.AddVariable(newName);
			}
		}

		private void m_duplicateTypeStep_NextClicked(object sender, EventArgs e)
		{
			// Resets the action view to the type step before the name step is pushed.
			m_actionsControl.ResetActionToControl(m_duplicateTypeStep);
			m_actionsControl.PushControl(m_duplicateStep);
		}
	}
}
