/*
 * Attaches a region expression to the selected variable. StartAction creates a
 * HideIntersectionStepControl and gives it the document. It may also pass a suggested transform
 * path. When the step reports a chosen expression, HideIntersection stores it as the variable's
 * Region expression under one undo entry.
 */
using System;
using System.Drawing;
using ExpressionLib;

using IxlaNex;

namespace IxlaNex
{
	public class HideIntersectionQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		private HideIntersectionStepControl m_hideIntersectionStep;

		public HideIntersectionQuarinoAction()
		{
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get { return m_actionsControl; }
			set { m_actionsControl = value; }
		}

		public string SelectedVariable
		{
			get { return m_selectedVariable; }
			set { m_selectedVariable = value; }
		}

		public void StartAction()
		{
			m_hideIntersectionStep = new HideIntersectionStepControl();
			m_hideIntersectionStep.Doc = m_actionsControl.App.QuarinoDocument;

			IDrawOperation selected = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
			// A transform is suggested only when the selected draw operation is tagged with this
			// variable's name and its control-points parent is a MatrixDrawOperation. Otherwise
			// SuggestedTransformPath stays null.
			if (selected != null && selected.Tag.Name == m_selectedVariable)
			{
				DrawOperationCollection parent = AttachQuarinoAction.FindControlPointsParent(selected, m_actionsControl.App.QuarinoDocument);
				if (parent is MatrixDrawOperation)
					m_hideIntersectionStep.SuggestedTransformPath = m_actionsControl.App.QuarinoDocument.DrawOrderManager.PathOf(parent);
			}

			m_actionsControl.PushControl(m_hideIntersectionStep);
			m_hideIntersectionStep.NextClicked += new EventHandler(m_hideIntersectionStep_NextClicked);
		}

		private void m_hideIntersectionStep_NextClicked(object sender, EventArgs e)
		{
			HideIntersection();
		}

		private void HideIntersection()
		{
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
			IVariable selectedVar = doc.Calculator[m_selectedVariable];

			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.HIDE_INTERSECTION + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);

			// If the name no longer resolves, no expression is added, but the refresh, the undo
			// registration and AddVariable still run.
			if (selectedVar != null)
			{
				// For a variable named B the expression is stored as "B.Region".
				String expName = m_selectedVariable + ".Region";
				helper.AddExpression(expName, m_hideIntersectionStep.SelectedExpression);
			}

			helper.Refresh();
			m_actionsControl.App.AddUndo(undoAction);
			m_actionsControl.AddVariable(m_selectedVariable);
		}
	}
}
