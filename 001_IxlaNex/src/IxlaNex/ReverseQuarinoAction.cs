/*
 * Reverses the point order of the selected curve as one undoable step, started by a single button
 * shown through a ButtonStepControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for ReverseQuarinoAction.
	/// </summary>
	public class ReverseQuarinoAction : IQuarinoAction
	{
		private string m_selectedVariable;
		private QuarinoActionsControl m_actionsControl;

		private ButtonStepControl m_reverseStep;

		public ReverseQuarinoAction()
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
			m_reverseStep = new ButtonStepControl();
			m_reverseStep.ButtonText = Language.Quarino.REVERSE;
			m_reverseStep.ButtonClicked += new EventHandler(m_reverseStep_ButtonClicked);
			m_actionsControl.PushControl(m_reverseStep);
		}
	
		private void m_reverseStep_ButtonClicked(object sender, EventArgs e) 
		{
			Reverse();
		}

		private void Reverse()
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.REVERSE + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoAction);
			ICurve curve = (ICurve)doc.Calculator[m_selectedVariable];
			// The snapshot is taken before the points change, for the undo record.
			IVariable oldVariable = curve.Copy();
			PointF[] points = curve.Points.GetPoints();
			PointF[] points2 = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++) 
			{
				// The first point stays in place and the rest are reversed: for a, b, c, d, index
				// i goes to (4 - i) % 4, giving a, d, c, b. An empty curve skips the loop, so the
				// modulo never divides by zero.
				points2[(points.Length - i) % points.Length] = points[i];
			}
			curve.Points = new PointCollection(points2);
			helper.ChangedVariable(oldVariable, curve);
			helper.Refresh();
			app.AddUndo(undoAction);
			m_actionsControl.RefreshData();
		}
	}
}
