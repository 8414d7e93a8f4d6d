/*
 * Runs the insert-into-draw-order step for the selected variable. StartAction shows an
 * InsertTypeStepControl preset with the draw order's current selection, and that control's Next
 * click calls Draw. Draw builds the variable's standard draw operation, places it relative to the
 * selection and collects the change in one undo list, which it adds to the app at the end.
 * QuarinoActionsControl and SelectedVariable must be set before StartAction.
 */
using System;

using ExpressionLib;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class DrawQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		private InsertTypeStepControl m_insertTypeStep;

		public DrawQuarinoAction()
		{
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get{return m_actionsControl;}
			set{m_actionsControl = value;}
		}

		public string SelectedVariable
		{
			get{return m_selectedVariable;}
			set{m_selectedVariable = value;}
		}

		public void StartAction()
		{
			// The step control is kept in a field because Draw reads its InsertType later.
			m_insertTypeStep = new InsertTypeStepControl();
			m_insertTypeStep.NextClicked += new EventHandler(m_insertTypeStep_NextClicked);
			m_insertTypeStep.SetSelectedDrawOperation(m_actionsControl.App.DrawOrderControl.SelectedDrawOperation);
			m_actionsControl.PushControl(m_insertTypeStep);
			m_insertTypeStep.NextButtonText = Language.Quarino.INSERT_IN_DRAW_ORDER;
		}
		#region Events

		private void m_insertTypeStep_NextClicked(object sender, EventArgs e)
		{
			Draw();
		}
		#endregion Events

		private void Draw()
		{
			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			// When there is no standard draw operation for the variable (a null result), nothing
			// is inserted and no undo is added.
			IDrawOperation drawOp = DrawOrderManager.GetStandardDrawOperation(var);
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;


			if(drawOp != null)
			{
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.INSERT_IN_DRAW_ORDER + " '" + m_selectedVariable + "'");
				QuarinoHelper quarinoHelper = new QuarinoHelper(m_actionsControl.App, undoAction);

				if(m_insertTypeStep.InsertType == InsertTypeStepControl.INSERT_TYPE.AT_THE_END)
				{	
					// An index of -1 appends, for both the end-of-list option and the inside option.
					quarinoHelper.AddDrawOperation(drawOp, doc.DrawOrderManager, -1);
				}
				else if(m_insertTypeStep.InsertType == InsertTypeStepControl.INSERT_TYPE.BEFORE)
				{
					// BEFORE inserts into the selected operation's parent at the selection's own
					// index, and AFTER inserts at one past it. With the selection at index 2, for
					// example, the new operation goes to 2 or 3.
					IDrawOperation oldOp = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
					DrawOperationCollection parentDrawOp = doc.DrawOrderManager.GetParent(oldOp);
					int oldIndex = parentDrawOp.IndexOf(oldOp);
					quarinoHelper.AddDrawOperation(drawOp, parentDrawOp, oldIndex);
				}
				else if(m_insertTypeStep.InsertType == InsertTypeStepControl.INSERT_TYPE.AFTER)
				{
					IDrawOperation oldOp = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
					DrawOperationCollection parentDrawOp = doc.DrawOrderManager.GetParent(oldOp);
					int oldIndex = parentDrawOp.IndexOf(oldOp);
					quarinoHelper.AddDrawOperation(drawOp, parentDrawOp, oldIndex + 1);
				}
				else if(m_insertTypeStep.InsertType == InsertTypeStepControl.INSERT_TYPE.INSIDE)
				{	
					// The selection is cast to a collection, so INSIDE needs a collection to be
					// selected.
					DrawOperationCollection newDrawOp = (DrawOperationCollection)m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
					quarinoHelper.AddDrawOperation(drawOp, newDrawOp, -1);
				}
				
				// Selection and refresh happen only after the insert, whichever option was used.
				quarinoHelper.SelectDrawOperation(drawOp);
				quarinoHelper.Refresh();

				m_actionsControl.AddVariable(m_selectedVariable);
				m_actionsControl.App.AddUndo(undoAction);
			}
		}
	}
}
