/*
 * Wraps a variable's draw operations in a new named matrix as a single undoable step. StartAction
 * asks for the matrix name through a NameStepControl. On confirmation, PutInMatrix creates the
 * MatrixElement. It then replaces each targeted draw operation with a fresh matrix draw operation
 * at the same place and moves a copy of the original inside it.
 */
using System;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for PutInMatrixQuarinoAction.
	/// </summary>
	public class PutInMatrixQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private NameStepControl m_nameStep;
		
		public PutInMatrixQuarinoAction()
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
			m_nameStep = new NameStepControl();
			m_nameStep.NewNameText = Language.Quarino.MATRIX_NAME;
			m_nameStep.SetVariable("matrix", m_actionsControl.App.QuarinoDocument.Calculator);
			m_nameStep.NextButtonText = Language.Quarino.PUT_IN_MATRIX;
			m_nameStep.NextClicked += new EventHandler(m_nameStep_NextClicked);
			m_actionsControl.PushControl(m_nameStep);

		}

		private void m_nameStep_NextClicked(object sender, EventArgs e)
		{
			PutInMatrix();
		}

		private void PutInMatrix() 
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;
			IDrawOperation selectedDrawOperation = app.DrawOrderControl.SelectedDrawOperation;
			IVariable var = doc.Calculator[m_selectedVariable];
			IDrawOperation[] drawOperations = doc.DrawOrderManager.FindDrawOperations(var);
			// If the draw operation selected in the draw-order view belongs to this variable, only
			// that one is wrapped; otherwise every draw operation of the variable is wrapped.
			if (selectedDrawOperation != null && selectedDrawOperation.Tag == var) 
			{
				drawOperations = new IDrawOperation[] {selectedDrawOperation};
			}
			MatrixElement matrix = new MatrixElement();
			matrix.Name = m_nameStep.NewName;			

			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.PUT_IN_MATRIX + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);
			// The matrix variable is registered before any draw operation refers to it.
			helper.AddVariable(matrix);


			IDrawOperation matrixDrawOperation = null;
			IDrawOperation dupDrawOperation = null;
			for (int i = 0; i < drawOperations.Length; i++) {
				DrawOperationCollection parent = doc.DrawOrderManager.GetParent(drawOperations[i]);
				// The index is read before the removal so that the matrix takes the removed
				// entry's slot in the same parent.
				int index = parent.IndexOf(drawOperations[i]);
				helper.RemoveDrawOperation(drawOperations[i]);
				// Each target gets its own matrix draw operation, and all of them share the one
				// MatrixElement; the -1 below appends the copy as the matrix's last child.
				matrixDrawOperation = DrawOrderManager.GetStandardDrawOperation(matrix);
				helper.AddDrawOperation(matrixDrawOperation, parent, index);
				dupDrawOperation = drawOperations[i].Copy(doc.Calculator);
				helper.AddDrawOperation(dupDrawOperation, (DrawOperationCollection)matrixDrawOperation, -1);
			}
			// Selects the last matrix draw operation created; with no targets this is null.
			helper.SelectDrawOperation(matrixDrawOperation);
			
			helper.SelectVariable(matrix);
			helper.Refresh();
			app.AddUndo(undoAction);
			m_actionsControl.AddVariable(matrix.Name);
		}
	}
}
