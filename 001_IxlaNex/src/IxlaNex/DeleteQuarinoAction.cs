using System;
using ExpressionLib;

namespace IxlaNex {
	/// <summary>
	/// Deletes a variable together with its draw operations, references, and any expression that
	/// belongs to it or is only a reference to it.
	/// </summary>
	public class DeleteQuarinoAction:IQuarinoAction {
		public DeleteQuarinoAction() {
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

		private ButtonStepControl m_deleteButtonStep;
		public void StartAction() {
			m_deleteButtonStep=new ButtonStepControl();
			m_deleteButtonStep.ButtonText=Language.Common.DELETE;
			m_deleteButtonStep.ButtonClicked+=new EventHandler(m_deleteButtonStep_ButtonClicked);
			m_actionsControl.PushControl(m_deleteButtonStep);
		}

		private void m_deleteButtonStep_ButtonClicked(object sender, EventArgs e) {
			Delete();
		}

		/// <summary>
		/// Makes the same removals as the instance Delete but directly on the document, with no
		/// undo and no selection change.
		/// </summary>
		public static void Delete(string variableName,QuarinoDocument doc){
			ExpressionCalculator calc=doc.Calculator;
			IVariable var=doc.Calculator[variableName];
			if (var != null){
				IDrawOperation [] drawOps=doc.DrawOrderManager.FindDrawOperations(var);
				foreach(IDrawOperation op in drawOps){
					DrawOperationCollection parent=doc.DrawOrderManager.GetParent(op);
					parent.RemoveChild(op);
				}

				// all references to a variable starts with the variable name followed by a full stop
				Reference [] refs=doc.ReferenceManager.GetAllReferences(var);
				
				foreach(Reference r in refs){
					doc.ReferenceManager.RemoveReference(r);
				}
				
				// all the variables belonging to this variable name will start with the variable name
				// followed by a full stop and the property name
				ExpressionLib.Expression [] expressions=doc.Calculator.GetExpressions();
				foreach (ExpressionLib.Expression exp in expressions){
					// An expression is removed if its key is one of this variable's properties, or
					// if its whole tree is just a reference to this variable or to one of its
					// properties.
					if (exp.Key.StartsWith(var.Name+".") || 
						(exp.Tree.NodeType==ExpressionLib.ExpressionTreeNode.NODE_TYPE.VARIABLE && 
						(((string)exp.Tree.Value).StartsWith(var.Name + ".") || (string)exp.Tree.Value == var.Name))){
						doc.Calculator.RemoveExpression(exp.Key);
					}
				}
				doc.Calculator.RemoveChild(var);
			}
		}

		private void Delete(){
			QuarinoDocument doc=m_actionsControl.App.QuarinoDocument;
			ExpressionCalculator calc=doc.Calculator;
			IQuarino app=m_actionsControl.App;
			IVariable var=doc.Calculator[m_selectedVariable];
			if (var != null){
				UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Common.DELETE + " '" +var.Name+"'");
				QuarinoHelper helper=new QuarinoHelper(m_actionsControl.App,undoList);

				// Selection moves to the group holding the selected operation, or is cleared at
				// the top level, so nothing stays selected on a removed item.
				IDrawOperation selectedDrawOp=app.DrawOrderControl.SelectedDrawOperation;
				IDrawOperation parentDrawOp=null;
				if(selectedDrawOp!=null){
					DrawOperationCollection parent=doc.DrawOrderManager.GetParent(selectedDrawOp);
					if(parent != doc.DrawOrderManager)
						parentDrawOp=(IDrawOperation) parent;
				}

				if (parentDrawOp == null){
					helper.SelectVariable(null);
				}else{
					helper.SelectVariable(parentDrawOp.Tag);
				}
				helper.SelectDrawOperation(parentDrawOp);
				
				IDrawOperation [] drawOps=doc.DrawOrderManager.FindDrawOperations(var);
				foreach(IDrawOperation op in drawOps){
					helper.RemoveDrawOperation(op);
				}

				// all references to a variable starts with the variable name followed by a full stop
				Reference [] refs=doc.ReferenceManager.GetAllReferences(var);
				
				foreach(Reference r in refs){
					helper.RemoveReference(r);
				}
				
				// all the variables belonging to this variable name will start with the variable name
				// followed by a full stop and the property name
				ExpressionLib.Expression [] expressions=doc.Calculator.GetExpressions();
				foreach (ExpressionLib.Expression exp in expressions){
					if (exp.Key.StartsWith(var.Name+".") || 
						(exp.Tree.NodeType==ExpressionLib.ExpressionTreeNode.NODE_TYPE.VARIABLE && 
						(((string)exp.Tree.Value).StartsWith(var.Name + ".") || (string)exp.Tree.Value == var.Name))){
						helper.RemoveExpression(exp.Key);
					}
				}

				// The variable is removed last, after everything that refers to it has been taken
				// away.
				helper.RemoveVariable(var);
				helper.Refresh();
				app.AddUndo(undoList);
			}
			// The actions panel is refreshed even when the variable no longer exists.
			m_actionsControl.RefreshData();
		}
	}
}
