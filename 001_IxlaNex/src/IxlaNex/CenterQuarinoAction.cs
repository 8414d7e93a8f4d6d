/*
 * Offers a single Center button for a selected shape variable and, when it is pressed, moves the
 * variable's rectangle so its middle sits at the origin, recording the change as one undo entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	public class CenterQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;

		private string m_selectedVariable;

		// windows controls
		private ButtonStepControl			m_centerButtonStep;

		public CenterQuarinoAction()
		{

		}

		/// <summary>
		/// Lists the element types this action accepts; any other variable, including null, gives
		/// false.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable variable)
		{
			if(variable is EllipseElement ||
				variable is EllipseBorderElement ||
				variable is RectangleElement ||
				variable is RectangleBorderElement ||
				variable is TextElement ||
				variable is TextBorderElement ||
				variable is ImageElement)
				return true;
			
			return false;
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
			m_centerButtonStep = new ButtonStepControl();
			m_centerButtonStep.ButtonText = Language.Quarino.CENTER;
			m_actionsControl.PushControl(m_centerButtonStep);
			m_centerButtonStep.ButtonClicked +=new EventHandler(m_centerButtonStep_ButtonClicked);
		}

		private void m_centerButtonStep_ButtonClicked(object sender, EventArgs e)
		{
			Center();
		}

		private void Center()
		{
			IQuarino app = m_actionsControl.App;
			UndoSubUndoListAction undoList = new UndoSubUndoListAction
				(Language.Quarino.CENTER + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoList);

			IVariable oldVar = app.QuarinoDocument.Calculator[m_selectedVariable] as IVariable;
			// Snapshot taken before the change; it goes to ChangedVariable first, with the live
			// variable second.
			IVariable newVar = oldVar.Copy();
			// The variable must implement IRectangle or this cast throws InvalidCastException.
			IRectangle rect = (IRectangle) oldVar;
			// Keeps the size and sets the corner to minus half of it: a 10 by 4 rectangle becomes
			// (-5, -2, 10, 4).
			rect.Rectangle = new RectangleF(-rect.Rectangle.Width / 2, -rect.Rectangle.Height / 2, rect.Rectangle.Width, rect.Rectangle.Height);
			helper.ChangedVariable(newVar, oldVar);
			
			helper.Refresh();
			app.AddUndo(undoList);
			m_actionsControl.AddVariable(m_selectedVariable);
		}
	}
}
