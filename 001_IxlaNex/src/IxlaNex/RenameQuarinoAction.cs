/*
 * Renames the selected variable as one undoable step. A NameStepControl collects the new name, and
 * QuarinoHelper applies the rename and records it.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for RenameQuarinoAction.
	/// </summary>
	public class RenameQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private NameStepControl m_nameStep;

		public RenameQuarinoAction()
		{
		}

		#region IQuarinoAction Members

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
			m_nameStep = new NameStepControl();
			m_nameStep.NextButtonText = Language.Quarino.RENAME;
			m_nameStep.SetVariable(m_selectedVariable, m_actionsControl.App.QuarinoDocument.Calculator);
			m_actionsControl.PushControl(m_nameStep);
			m_nameStep.NextClicked += new EventHandler(m_nameStep_NextClicked);
		}

		private void Rename() 
		{
			IQuarino app = m_actionsControl.App;
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.RENAME + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoAction);
			string newName = m_nameStep.NewName;
			Calculator calc = m_actionsControl.App.QuarinoDocument.Calculator;
			IVariable oldVariable = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			IDrawOperation selectedDrawOperation = app.DrawOrderControl.SelectedDrawOperation;
			// The draw-operation selection is cleared before the rename, and the saved selection
			// is restored only after the rename succeeds.
			helper.SelectDrawOperation(null);
			// A name the calculator already knows stops the rename: no undo entry is added and the
			// actions control is not updated.
			if (calc.Variable(newName) == null)  
			{
				helper.RenameVariable(oldVariable, newName);
				helper.SelectDrawOperation(selectedDrawOperation);
				helper.Refresh();
				app.AddUndo(undoAction);
				// The actions control is told about the variable under its new name.
				m_actionsControl.AddVariable(newName);
			}
		}

		#endregion

		private void m_nameStep_NextClicked(object sender, EventArgs e) 
		{
			Rename();
		}
	}
}
