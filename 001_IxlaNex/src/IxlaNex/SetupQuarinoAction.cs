/*
 * Runs a step-by-step setup wizard for the variable named by SelectedVariable, choosing the steps
 * from that variable's element type. StartAction builds the step controls, pushes the first one
 * onto the actions control and wires each step's Next event to push the following step. Bone and
 * feedback elements ask for two points, and feedback then also asks for a matrix. Deform elements
 * ask for an optional transform and then points, rigid and rope elements ask for points only, and
 * recursive elements ask for a replacement variable. The last step calls Setup, which looks the
 * variable up again by name and writes expressions for its properties through a QuarinoHelper that
 * collects them in one undo action, then refreshes and adds that action to the application.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Drawing;

using ExpressionLib;

namespace IxlaNex
{
	public class SetupQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		
		/// <summary>
		/// Name of the variable being set up; StartAction, the point-2 handler and Setup each
		/// resolve it through the document's Calculator at the moment they run, rather than holding
		/// the element.
		/// </summary>
		private string	m_selectedVariable = null;
		
		/// <summary>
		/// Point steps shared by the bone and feedback paths; the second is built in StartAction
		/// but is only refreshed and shown once the first has a selection.
		/// </summary>
		private SelectVariableStepControl m_selectPoint1;
		private SelectVariableStepControl m_selectPoint2;
		
		private SelectVariableStepControl m_selectTransform;
		/// <summary>
		/// Points step shared by the deform, rigid and rope paths; its Next handler goes straight
		/// to Setup without the setup button.
		/// </summary>
		private SelectPointsStepControl	m_selectPointsStep;
		
		private SelectVariableStepControl m_selectMatrix;

		private SelectVariableStepControl m_selectReplaceVariable;

		/// <summary>
		/// Final button step, created for every element type but pushed only on the bone, feedback
		/// and recursive paths.
		/// </summary>
		private ButtonStepControl m_setupButtonStep;
		
		public SetupQuarinoAction()
		{
        
		}
		
		#region Static
		/// <summary>
		/// Lists the same six element types that StartAction and Setup branch on.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable variable)
		{
			if (variable is BoneElement) return true;
			if (variable is DeformElement) return true;
			if (variable is FeedbackElement) return true;
			if (variable is RigidElement) return true;
			if (variable is RopeElement) return true;
			if (variable is RecursiveElement) return true;
			return false;
		}
		#endregion
		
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
			// If the name resolves to none of the six types below, no step is pushed and only the
			// unused setup button is built.
			IVariable selectedVariable = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (selectedVariable is BoneElement)
			{
				// Only the first point step is refreshed and pushed now; the second waits for the
				// first selection so that it can exclude that point.
				m_selectPoint1 = new SelectVariableStepControl();
				m_selectPoint1.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectPoint1.SelectType = typeof(PointElement);
				m_selectPoint1.SelectVariableText = Language.Quarino.SELECT_POINT + " 1";
                m_selectPoint1.RefreshData();
				m_actionsControl.PushControl(m_selectPoint1);
				//notify when the next button is pressed
				m_selectPoint1.NextClicked += new EventHandler(m_selectPoint1_NextClicked);
				
				m_selectPoint2 = new SelectVariableStepControl();
				m_selectPoint2.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectPoint2.SelectType = typeof(PointElement);
				m_selectPoint2.SelectVariableText = Language.Quarino.SELECT_POINT + " 2";
				m_selectPoint2.NextClicked += new EventHandler(m_selectPoint2_NextClicked);
			}
			else if (selectedVariable is DeformElement)
            {
				m_selectTransform = new SelectVariableStepControl();
				m_selectTransform.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectTransform.SelectType = typeof(MatrixElement);
				m_selectTransform.SelectVariableText = Language.Quarino.SELECT_TRANSFORM;
				m_selectTransform.RefreshData();
								
				// Skipping is allowed because SetupDeform wraps the points in Transform(...) only
				// when this step has a selected variable.
				m_selectTransform.EnableSkip = true;
				m_actionsControl.PushControl(m_selectTransform);
                m_selectTransform.NextClicked += new EventHandler(
                    m_selectTransform_NextClicked);				
					
				// Created now but pushed only from the transform step's Next handler.
				m_selectPointsStep = new SelectPointsStepControl();
				m_selectPointsStep.Doc = m_actionsControl.App.QuarinoDocument;
				m_selectPointsStep.NextClicked += new EventHandler(m_selectPointsStep_NextClicked);

            }
			else if (selectedVariable is FeedbackElement)
			{
				m_selectPoint1 = new SelectVariableStepControl();
				m_selectPoint1.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectPoint1.SelectType = typeof(PointElement);
				m_selectPoint1.SelectVariableText = Language.Quarino.SELECT_POINT + " 1";
				m_selectPoint1.RefreshData();
				m_actionsControl.PushControl(m_selectPoint1);
				//notify when the next button is pressed
				m_selectPoint1.NextClicked += new EventHandler(m_selectPoint1_NextClicked);
				
				m_selectPoint2 = new SelectVariableStepControl();
				m_selectPoint2.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectPoint2.SelectType = typeof(PointElement);
				m_selectPoint2.SelectVariableText = Language.Quarino.SELECT_POINT + " 2";
				m_selectPoint2.NextClicked += new EventHandler(m_selectPoint2_NextClicked);

				// Feedback setup needs a matrix as a third choice; this step is refreshed and
				// pushed by the point-2 handler.
				m_selectMatrix = new SelectVariableStepControl();
				m_selectMatrix.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				m_selectMatrix.SelectType = typeof(MatrixElement);
				m_selectMatrix.SelectVariableText = Language.Quarino.SELECT_MATRIX;
				m_selectMatrix.NextClicked += new EventHandler(m_selectMatrix_NextClicked);
			}//feedbackElement
			else if (selectedVariable is RigidElement)
			{
				// Rigid and rope elements start directly at point selection, and that step's Next
				// runs Setup with no setup button.
				m_selectPointsStep = new SelectPointsStepControl();
				m_selectPointsStep.Doc = m_actionsControl.App.QuarinoDocument;
				m_selectPointsStep.NextClicked += new EventHandler(m_selectPointsStep_NextClicked);
				m_actionsControl.PushControl(m_selectPointsStep);
			}//rigidElement
			else if (selectedVariable is RopeElement)
			{
				m_selectPointsStep = new SelectPointsStepControl();
				m_selectPointsStep.Doc = m_actionsControl.App.QuarinoDocument;
				m_selectPointsStep.NextClicked += new EventHandler(m_selectPointsStep_NextClicked);
				m_actionsControl.PushControl(m_selectPointsStep);
			}
			else if (selectedVariable is RecursiveElement)
			{
				m_selectReplaceVariable = new SelectVariableStepControl();
				m_selectReplaceVariable.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
				// A null SelectType lists variables of any type, and NotVariable keeps the
				// recursive element itself out of the choices.
				m_selectReplaceVariable.SelectType = null;//all types
                m_selectReplaceVariable.SelectVariableText = "Select Replace Variable";
				m_selectReplaceVariable.NotVariable = m_selectedVariable;
                m_selectReplaceVariable.RefreshData();
                m_selectReplaceVariable.NextClicked += new EventHandler(m_selectReplaceVariable_NextClicked);
                m_actionsControl.PushControl(m_selectReplaceVariable);
			}//recursive

			// Built for every type after the branches; it is pushed only by the Next handlers of
			// the point-2, matrix and replace-variable steps.
			m_setupButtonStep = new ButtonStepControl();
			m_setupButtonStep.ButtonText = Language.Quarino.SETUP;
			m_setupButtonStep.ButtonClicked += new EventHandler(m_setupButtonStep_ButtonClicked);
		}

		private void m_selectPoint1_NextClicked(object sender, EventArgs e)
		{
			m_actionsControl.ResetActionToControl(m_selectPoint1);
			// NotVariable must be set before RefreshData so that the list for point 2 leaves out
			// the point chosen first.
			m_selectPoint2.NotVariable = m_selectPoint1.SelectedVariable;
			m_selectPoint2.RefreshData();
			m_actionsControl.PushControl(m_selectPoint2);
		}

		private void m_selectPoint2_NextClicked(object sender, EventArgs e)
		{
			m_actionsControl.ResetActionToControl(m_selectPoint2);
			// The variable is looked up again to choose the next step: bone elements go to the
			// setup button, feedback elements to the matrix step.
			IVariable selectedVariable = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (selectedVariable is BoneElement)
			{
				m_actionsControl.PushControl(m_setupButtonStep);
			}//boneelement
			if (selectedVariable is FeedbackElement)
			{
				// The matrix list is refreshed only here, just before it is shown.
				this.m_selectMatrix.RefreshData();
				m_actionsControl.PushControl(m_selectMatrix);
			}//feedbackelement
		}

		private void m_setupButtonStep_ButtonClicked(object sender, EventArgs e)
		{
			Setup();
		}

		/// <summary>
		/// Dispatches on the element's current type; each SetupX method reads its inputs from the
		/// step controls that were filled in during the wizard.
		/// </summary>
		private void Setup()
		{
			IVariable newVar = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (newVar is BoneElement) SetupBone(newVar);
			if (newVar is DeformElement) SetupDeform(newVar);
			if (newVar is FeedbackElement) SetupPointFeedback(newVar);
			if (newVar is RigidElement) SetupRigid(newVar);
			if (newVar is RopeElement)	SetupRope(newVar);
			if (newVar is RecursiveElement) SetupRecursive(newVar);
		}

		private void SetupRecursive(IVariable var)
		{
			IQuarino quarino = this.m_actionsControl.App;
			QuarinoDocument quarinoDoc = this.m_actionsControl.App.QuarinoDocument;
			// All property changes below go into this one undo action, named after the variable,
			// so a single undo reverts the whole setup.
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(quarino, action);
            //Variables and properties
			string replaceExpressionPath = var.Name + ".ReplaceVariable";
            string replaceExpressionString = m_selectReplaceVariable.SelectedVariable;
			quarinoDoc.Calculator.GetExpression(replaceExpressionPath);
			helper.AddExpression(replaceExpressionPath, replaceExpressionString);
            helper.Refresh();
            quarino.AddUndo(action);
            m_actionsControl.RefreshData();
			
		}

		private void SetupRope(IVariable var)
		{
			IQuarino quarino = this.m_actionsControl.App;
			QuarinoDocument quarinoDoc = this.m_actionsControl.App.QuarinoDocument;
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(quarino, action);
            //Variables and properties
			string[] variables = this.m_selectPointsStep.SelectedPoints;
			// With no points chosen the method returns before anything is recorded; without this
			// check the Substring below would cut the opening parenthesis instead of a semicolon.
			if (variables.Length == 0) return;
			// Builds a reference list: for points A and B the loop gives PointVariables(A;B; and
			// the trailing semicolon is replaced to give PointVariables(A;B).
			string expressionString = "PointVariables(";
			foreach(string str in variables) expressionString += str + ";";
			expressionString = expressionString.Substring(0, expressionString.Length-1) + ")";
			string rigidName = var.Name;
			{
				string controlPointsPath = rigidName + ".ControlPoints";
				quarinoDoc.Calculator.GetExpression(controlPointsPath);
				helper.AddExpression(controlPointsPath, expressionString);
				
				// A second list reads each point's Pos, for example PointCollection(A.Pos;B.Pos),
				// and is evaluated right away.
				string currentPositionExpressionString = "PointCollection(";
				foreach(string str in variables) currentPositionExpressionString += str + ".Pos;";
				currentPositionExpressionString = currentPositionExpressionString.Substring(0, currentPositionExpressionString.Length-1) + ")";
				object result = quarinoDoc.Calculator.Compute(currentPositionExpressionString);
				// The computed positions are turned back into expression code, so StartPositions
				// holds the positions at setup time rather than references to the points.
				string basePointsExpressionString = ExpressionCodeForm.GetResultAsCode(result);

				string basePointsPath = rigidName + ".StartPositions";
				quarinoDoc.Calculator.GetExpression(basePointsPath);
				helper.AddExpression(basePointsPath, basePointsExpressionString);
                helper.Refresh();
                quarino.AddUndo(action);
                m_actionsControl.RefreshData();
			}
		}

		/// <summary>
		/// Builds the same two expressions as SetupRope: ControlPoints as references to the chosen
		/// points and StartPositions as code for their current positions, with the same early
		/// return on an empty selection.
		/// </summary>
		private void SetupRigid(IVariable var)
		{
			IQuarino quarino = this.m_actionsControl.App;
			QuarinoDocument quarinoDoc = this.m_actionsControl.App.QuarinoDocument;
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(quarino, action);
            //Variables and properties
			string[] variables = this.m_selectPointsStep.SelectedPoints;
			if (variables.Length == 0) return;
			string expressionString = "PointVariables(";
			foreach(string str in variables) expressionString += str + ";";
			expressionString = expressionString.Substring(0, expressionString.Length-1) + ")";
			string rigidName = var.Name;
			{
				string controlPointsPath = rigidName + ".ControlPoints";
				helper.AddExpression(controlPointsPath, expressionString);
				
				string currentPositionExpressionString = "PointCollection(";
				foreach(string str in variables) currentPositionExpressionString += str + ".Pos;";
				currentPositionExpressionString = currentPositionExpressionString.Substring(0, currentPositionExpressionString.Length-1) + ")";
				object result = quarinoDoc.Calculator.Compute(currentPositionExpressionString);
				string basePointsExpressionString = ExpressionCodeForm.GetResultAsCode(result);

				string basePointsPath = rigidName + ".StartPositions";
				helper.AddExpression(basePointsPath, basePointsExpressionString);
                helper.Refresh();
                quarino.AddUndo(action);
                m_actionsControl.RefreshData();
			}
		}

        /// <summary>
        /// Links the feedback element to the two points and the matrix, then drives the matrix's
        /// Offset and Rotate from those points and stores the current point distance.
        /// </summary>
        private void SetupPointFeedback(IVariable var)
        {
            IQuarino quarino = this.m_actionsControl.App;
            UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
            QuarinoHelper helper = new QuarinoHelper(quarino, action);
            //Local variables and properties
            ExpressionLib.Calculator Calc = this.m_actionsControl.App.QuarinoDocument.Calculator;
            QuarinoDocument doc = this.m_actionsControl.App.QuarinoDocument;

            string P1 = m_selectPoint1.SelectedVariable;
            string P1Pos = P1 + ".Pos";
            string P2 = m_selectPoint2.SelectedVariable;
            IVariable matrixVar = doc.Calculator[m_selectMatrix.SelectedVariable];
            // The cast relies on the matrix step listing only MatrixElement variables; any other
            // type throws here.
            MatrixElement matrix = (MatrixElement)matrixVar;
            string feedbackPath;
            feedbackPath	= var.Name + ".P1";
            Calc.GetExpression(feedbackPath);
            helper.AddExpression(feedbackPath, P1);

            feedbackPath	= var.Name + ".P2";
            Calc.GetExpression(feedbackPath);
            helper.AddExpression(feedbackPath, P2);

            feedbackPath	= var.Name + ".Matrix";
            Calc.GetExpression(feedbackPath);
            helper.AddExpression(feedbackPath, m_selectMatrix.SelectedVariable);

            // The matrix's own Offset expression is set to follow point 1's position.
            feedbackPath    = m_selectMatrix.SelectedVariable	 + ".Offset";
            Calc.GetExpression(feedbackPath);
            helper.AddExpression(feedbackPath, P1Pos);

            string matrixRotate = m_selectMatrix.SelectedVariable + "." + "Rotate";
            // For points A and B this gives Rotate(B.Pos;A.Pos;.Rotate); the bare .Rotate term is
            // why the computation below passes matrixVar as its context.
            string matrixRotateExpressionString = "Rotate(" + P2 + ".Pos;" + P1 + ".Pos;.Rotate)";
            feedbackPath	= matrixRotate;
            Calc.GetExpression(feedbackPath);
            helper.AddExpression(feedbackPath, matrixRotateExpressionString);
            
            // The copy is taken before Distance is assigned, so ChangedVariable receives the
            // element's state from before and after the change.
            IVariable oldVar = var.Copy();
            // Besides the expressions set above, Offset and Rotate are also assigned their current
            // computed values directly.
            matrix.Offset	= (PointF)Calc.Compute(P1Pos, null);
            matrix.Rotate	= Convert.ToSingle(Calc.Compute(matrixRotateExpressionString, matrixVar));
            FeedbackElement feedback = (FeedbackElement)var;
            // Distance is the current length between the two points, assigned as a number rather
            // than as an expression.
            feedback.Distance = Convert.ToSingle(Calc.Compute("Length(" + P1 + ".Pos;" + P2 + ".Pos)", var));
            
            helper.ChangedVariable(oldVar, var);
            helper.Refresh();
            quarino.AddUndo(action);
            m_actionsControl.RefreshData();
        }

        private void SetupDeform(IVariable var)
        {
            QuarinoDocument doc = this.m_actionsControl.App.QuarinoDocument;
            UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
            QuarinoHelper helper = new QuarinoHelper(this.m_actionsControl.App, action);

            //local variables
            bool isTransformed = false;
            // A selection on the optional transform step switches the control points to the
            // Transform(...) form.
            if (m_selectTransform.SelectedVariable != null)
            {
                isTransformed = true;
            }
			string expressionString;
			//when selecting points...
			if (m_selectPointsStep.SelectedPoints.Length == 0) return;
			if (isTransformed)
			{
				// Trace for points A and B and transform T: the loop gives
				// Transform(PointCollection(A.Pos;\r\nB.Pos;\r\n, Trim removes the final line
				// break, Substring removes the last semicolon, and the result is
				// Transform(PointCollection(A.Pos;\r\nB.Pos);T).
				expressionString = "Transform(PointCollection(";
				foreach(string str in m_selectPointsStep.SelectedPoints) expressionString += str + ".Pos;\r\n";
				// Trim is needed so that the character cut next is the semicolon and not the
				// trailing line break.
				expressionString = expressionString.Trim();
				expressionString = expressionString.Substring(0, expressionString.Length-1) + ");" + m_selectTransform.SelectedVariable + ")";
			}
			else
			{
				expressionString = "PointCollection(";
				foreach(string str in m_selectPointsStep.SelectedPoints) expressionString += str + ".Pos;\r\n";
				expressionString = expressionString.Trim();
				expressionString = expressionString.Substring(0, expressionString.Length-1) + ")";
			}
			
			// The expression must evaluate to a PointCollection; its value is stored as code in
			// BasePoints, which keeps the positions at setup time while ControlPoints stays linked
			// to the points.
			PointCollection val = (PointCollection)doc.Calculator.Compute(expressionString);
			string basePointsExpression = ExpressionCodeForm.GetResultAsCode(val);
			string deformPath = var.Name + ".ControlPoints";
			string deformBasePath = var.Name + ".BasePoints";
			doc.Calculator.GetExpression(deformPath);
			helper.AddExpression(deformPath, expressionString);
			doc.Calculator.GetExpression(deformBasePath);
			helper.AddExpression(deformBasePath, basePointsExpression);

            helper.Refresh();
			m_actionsControl.App.AddUndo(action);
			m_actionsControl.RefreshData();
        }

		/// <summary>
		/// Links the bone to the two chosen points and stores their current distance as its
		/// Distance.
		/// </summary>
		private void SetupBone(IVariable var)
		{
			IQuarino quarino = this.m_actionsControl.App;
			UndoSubUndoListAction action = new UndoSubUndoListAction(Language.Quarino.SETUP + " '" + var.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(quarino, action);
			string boneName = var.Name;
			
			ExpressionLib.Calculator Calc = this.m_actionsControl.App.QuarinoDocument.Calculator;
			string P1Name = m_selectPoint1.SelectedVariable;
			string P2Name = m_selectPoint2.SelectedVariable;
			string feedbackPath;
			feedbackPath	= var.Name + ".P1";
			helper.AddExpression(feedbackPath, P1Name);
			
			feedbackPath	= var.Name + ".P2";
			helper.AddExpression(feedbackPath, P2Name);

			IVariable oldVar = var.Copy();
			BoneElement bone = (BoneElement)var;
			// The length of P1.Pos minus P2.Pos is computed once here and assigned as a number,
			// not as an expression.
			float len = Convert.ToSingle(Calc.Compute("Length(Subtract(" + P1Name + ".Pos;" + P2Name + ".Pos))", null));
			bone.Distance = len;
            
			helper.ChangedVariable(oldVar, var);
            helper.Refresh();
            quarino.AddUndo(action);
			m_actionsControl.RefreshData();
		}

		/// <summary>
		/// Leads from the transform step to the points step; SetupDeform runs when the points
		/// step's Next is pressed.
		/// </summary>
		private void m_selectTransform_NextClicked(object sender, EventArgs e)
		{
			m_actionsControl.ResetActionToControl(m_selectTransform);
			m_actionsControl.PushControl(m_selectPointsStep);
		}

		/// <summary>
		/// Shared by the deform, rigid and rope paths, which finish without the setup button.
		/// </summary>
		private void m_selectPointsStep_NextClicked(object sender, EventArgs e)
		{
			Setup();
		}

		private void m_selectMatrix_NextClicked(object sender, EventArgs e)
		{
			// Feedback setup ends at the setup button once the matrix is chosen.
			m_actionsControl.ResetActionToControl(m_selectMatrix);
			m_actionsControl.PushControl(m_setupButtonStep);
		}

        private void m_selectReplaceVariable_NextClicked(object sender, EventArgs e)
        {
            m_actionsControl.ResetActionToControl(m_selectReplaceVariable);
            m_actionsControl.PushControl(m_setupButtonStep);
        }
    }
}
