/*
 * Runs a wizard that turns the selected bone into a feedback element tied to a chosen matrix, then
 * rewrites that matrix's Rotate expression so it follows the bone's two points within angle
 * limits. StartAction builds three step controls but pushes only the first. Each NextClicked
 * handler pushes the next step and passes on the choices made so far, and the last step calls
 * ConvertToFeedback. Every document change goes through one QuarinoHelper into a single undo list,
 * which is registered with the app only after Refresh.
 */
using System;
using ExpressionLib;
namespace IxlaNex {
	public class ConvertToFeedbackQuarinoAction:IQuarinoAction {
		public ConvertToFeedbackQuarinoAction() {
		}
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;
		public QuarinoActionsControl QuarinoActionsControl {
			get { return m_actionsControl; }
			set { m_actionsControl = value; }
		}
		public string SelectedVariable {
			get { return m_selectedVariable; }
			set { m_selectedVariable = value; }
		}
		private SelectVariableStepControl m_selectMatrixStep;
		private SelectVariableStepControl m_selectRelativeMatrixStep;
		private SetLimitsStepControl m_convertToFeedbackStep;
		private HelpStepControl m_helpStep;
		public void StartAction() {
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
			// The bone must already have both a P1 and a P2 expression, because their text names
			// the points used later. If either is missing, only a help message is shown and no
			// wizard step is created.
			if (doc.Calculator.GetExpression(m_selectedVariable+".P1")==null || doc.Calculator.GetExpression(m_selectedVariable+".P2")==null){
				m_helpStep=new HelpStepControl();
				m_helpStep.HelpText=Language.Quarino.USE_THE_SETUP_ACTION_BEFORE_CONVERTING_IT_TO_A_FEEDBACK + ".";
				m_actionsControl.PushControl(m_helpStep);
				return;
			}
			m_selectMatrixStep=new SelectVariableStepControl();
			m_selectMatrixStep.VariableSet=m_actionsControl.App.QuarinoDocument.Calculator;
			m_selectMatrixStep.SelectType=typeof(MatrixElement);
			m_selectMatrixStep.SelectVariableText=Language.Quarino.SELECT_MATRIX;
			m_selectMatrixStep.RefreshData();
			m_actionsControl.PushControl(m_selectMatrixStep);
			m_selectMatrixStep.NextClicked+=new EventHandler(m_selectMatrixStep_NextClicked);

			// This step is built now but pushed only from the first step's handler, so that its
			// excluded variable can be set from the matrix already picked.
			m_selectRelativeMatrixStep=new SelectVariableStepControl();
			m_selectRelativeMatrixStep.VariableSet=m_actionsControl.App.QuarinoDocument.Calculator;
			m_selectRelativeMatrixStep.SelectType=typeof(MatrixElement);
			m_selectRelativeMatrixStep.SelectVariableText=Language.Quarino.SELECT_RELATIVE_MATRIX;
			m_selectRelativeMatrixStep.NextClicked+=new EventHandler(m_selectRelativeMatrixStep_NextClicked);

			m_convertToFeedbackStep=new SetLimitsStepControl();
			m_convertToFeedbackStep.Doc=m_actionsControl.App.QuarinoDocument;
			m_convertToFeedbackStep.NextClicked+=new EventHandler(m_convertToFeedbackStep_NextClicked);
		}

		private void m_selectMatrixStep_NextClicked(object sender, EventArgs e) {
			m_actionsControl.ResetActionToControl(m_selectMatrixStep);
			// Keeps the first matrix out of the relative-matrix list, so the two choices are
			// always different variables.
			m_selectRelativeMatrixStep.NotVariable=m_selectMatrixStep.SelectedVariable;
			m_selectRelativeMatrixStep.RefreshData();
			m_actionsControl.PushControl(m_selectRelativeMatrixStep);
		}
		private void m_selectRelativeMatrixStep_NextClicked(object sender, EventArgs e) {
			m_actionsControl.ResetActionToControl(m_selectRelativeMatrixStep);
			m_convertToFeedbackStep.SelectedMatrix=m_selectMatrixStep.SelectedVariable;
			m_convertToFeedbackStep.RelativeMatrix=m_selectRelativeMatrixStep.SelectedVariable;
			m_convertToFeedbackStep.P1=m_actionsControl.App.QuarinoDocument.Calculator.GetExpression(m_selectedVariable+".P1");
			m_convertToFeedbackStep.P2=m_actionsControl.App.QuarinoDocument.Calculator.GetExpression(m_selectedVariable+".P2");
			
			m_actionsControl.PushControl(m_convertToFeedbackStep);
		}
		private void m_convertToFeedbackStep_NextClicked(object sender, EventArgs e) {
			ConvertToFeedback();
		}

		private void ConvertToFeedback(){
			IQuarino app=m_actionsControl.App;
			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.CONVERT_TO_FEEDBACK + " '" +m_selectedVariable+"'");
			QuarinoHelper helper=new QuarinoHelper(app,undoList);
			QuarinoDocument doc=m_actionsControl.App.QuarinoDocument;

			BoneElement bone=(BoneElement)m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			FeedbackElement feedback=new FeedbackElement();
			
			// Both case variants are replaced, so "armBone" becomes "armFeedback". If the result
			// names a variable that already exists, a fresh name is generated from "feedback".
			string feedbackName=bone.Name.Replace("bone","feedback");
			feedbackName=feedbackName.Replace("Bone","Feedback");
			if (doc.Calculator.Variable(feedbackName) != null){
				feedbackName=doc.Calculator.GenerateNewName("feedback");
			}

			// These names are read before the bone's expressions are removed below, because that
			// removal deletes exactly these keys.
			string point1Name=doc.Calculator.GetExpression(bone.Name+".P1"),
				point2Name=doc.Calculator.GetExpression(bone.Name+".P2");

			// The feedback copies the bone's distance and points at the same two points, with its
			// Matrix expression set to the chosen matrix name.
			feedback.Distance=bone.Distance;
			feedback.Name=feedbackName;
			helper.AddVariable(feedback);

			helper.AddExpression(feedbackName+".Matrix",m_selectMatrixStep.SelectedVariable);
			helper.AddExpression(feedbackName+".P1",point1Name);
			helper.AddExpression(feedbackName+".P2",point2Name);

			// Remove all references to the bone
			// all references to a variable starts with the variable name followed by a full stop
			Reference [] refs=doc.ReferenceManager.GetAllReferences(bone);
			
			// Every reference involving the bone is dropped through the helper, so each removal is
			// part of the undo list.
			foreach(Reference r in refs){
				helper.RemoveReference(r);
			}

			// Remove all the expressions from the bone
			ExpressionLib.Expression [] expressions=doc.Calculator.GetExpressions();
			// Every expression keyed by the bone name plus a full stop, such as "bone1.P1", is
			// removed, so none is left pointing at the deleted variable.
			foreach (ExpressionLib.Expression exp in expressions){
				if (exp.Key.StartsWith(bone.Name+".")){
					helper.RemoveExpression(exp.Key);
				}
			}
			
			helper.RemoveVariable(bone);

			// finally create the rotate expression
			string rotateVariable=m_selectMatrixStep.SelectedVariable+".Rotate";
			
			// Any existing Rotate expression on the matrix is removed before the new one is added.
			helper.RemoveExpression(rotateVariable);
			// With no relative matrix selected, the Rotate result is clamped between fixed limits.
			// For example, points a and b with limits -30 and 45 give
			// "Min(Max(Rotate(b.Pos;a.Pos;.Rotate);-30);45)".
			if (m_selectRelativeMatrixStep.SelectedVariable==null){
				string rotateExpression = "Min(Max(Rotate(" +
					point2Name + ".Pos;" +
					point1Name + ".Pos;.Rotate);"+
					m_convertToFeedbackStep.MinAngle+");"+
					m_convertToFeedbackStep.MaxAngle+")";
				helper.AddExpression(rotateVariable,rotateExpression);
			}else{
				// With relative matrix m0, both limits are offset by its rotation:
				// "Min(Max(Rotate(b.Pos;a.Pos;.Rotate);-30+m0.Rotate);45+m0.Rotate)".
				string rotateExpression = "Min(Max(Rotate(" +
					point2Name + ".Pos;" +
					point1Name + ".Pos;.Rotate);"+
					m_convertToFeedbackStep.MinAngle+"+"+
					m_selectRelativeMatrixStep.SelectedVariable+".Rotate);"+
					m_convertToFeedbackStep.MaxAngle+"+"+
					m_selectRelativeMatrixStep.SelectedVariable+".Rotate)";
				helper.AddExpression(rotateVariable,rotateExpression);
			}


			helper.Refresh();

			// The whole conversion is added as one undo entry, labelled with the bone's name.
			app.AddUndo(undoList);
			m_actionsControl.AddVariable(feedbackName);
		}
	}
}
