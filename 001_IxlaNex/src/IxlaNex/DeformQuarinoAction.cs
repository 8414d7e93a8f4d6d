/*
 * Rewrites the Points expression of the selected curve shape as a Deform call driven by point
 * variables chosen in one step. Deform builds code that lists those points and records their
 * current values and the shape's current points as literals. It stores all three as the Deform
 * arguments in one undo step.
 */
using System;
using ExpressionLib;

namespace IxlaNex {
	public class DeformQuarinoAction:IQuarinoAction {
		public DeformQuarinoAction() {
		}
		
		private string m_selectedVariable;
		private QuarinoActionsControl m_actionsControl;
		public QuarinoActionsControl QuarinoActionsControl {
			get { return m_actionsControl; }
			set { m_actionsControl = value; }
		}
		public string SelectedVariable {
			get { return m_selectedVariable; }
			set { m_selectedVariable = value; }
		}
		private SelectPointsStepControl m_selectPointsStep;
		public void StartAction() {
			m_selectPointsStep=new SelectPointsStepControl();
			m_selectPointsStep.Doc=m_actionsControl.App.QuarinoDocument;
			m_selectPointsStep.NextClicked+=new EventHandler(m_selectPointsStep_NextClicked);
			m_actionsControl.PushControl(m_selectPointsStep);
		}

		private void m_selectPointsStep_NextClicked(object sender, EventArgs e) {
			Deform();
		}
		private void Deform(){
			IQuarino app=m_actionsControl.App;
			QuarinoDocument doc=app.QuarinoDocument;
			string pointsName=m_selectedVariable+".Points";
			doc.Calculator.GetExpression(pointsName);

			
			string newPointsCode="PointCollection(";

			// Each chosen point adds "name.Pos;" plus a line break. Trim then drops the final
			// break and Substring drops the final semicolon, so points p1 and p2 give
			// "PointCollection(p1.Pos;\r\np2.Pos)".
			foreach (string selVar in m_selectPointsStep.SelectedPoints){
				newPointsCode+=selVar + ".Pos;\r\n";
			}
			newPointsCode=newPointsCode.Trim();
			newPointsCode=newPointsCode.Substring(0,newPointsCode.Length - 1)+")";

			// This is evaluated once, now, and its literal form becomes the snapshot argument.
			// newPointsCode stays in the expression as live references to the points.
			PointCollection newPointsCollection=(PointCollection)doc.Calculator.Compute(newPointsCode);
			string newPointsValue=ExpressionCodeForm.GetResultAsCode(newPointsCollection);
			// This cast throws if the selected variable is not an ICurve.
			ICurve shape=(ICurve)doc.Calculator[m_selectedVariable];

			string shapePointsCode=ExpressionCodeForm.GetResultAsCode(shape.Points);
			string expValue="Deform("+shapePointsCode+";\r\n"+newPointsValue+";\r\n"+newPointsCode+"\r\n)";
			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.DEFORM + " '" +m_selectedVariable+"'");
			QuarinoHelper helper=new QuarinoHelper(app,undoList);

			helper.AddExpression(pointsName,expValue);
			helper.Refresh();

			app.AddUndo(undoList);
			m_actionsControl.AddVariable(m_selectedVariable);
		}
	}
}
