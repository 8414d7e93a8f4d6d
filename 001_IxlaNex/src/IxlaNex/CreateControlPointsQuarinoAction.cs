/*
 * Gives a skew element four new point elements at its corner positions, so the corners can be
 * moved through those points. A single button step triggers CreateControlPoints. That method adds
 * the points and gives each one a draw operation beside the skew's. It then ties the skew's Pos1
 * to Pos4 to the points, both through references and through expressions. All changes are
 * collected in one undo list.
 */
using System;
using ExpressionLib;
using System.Drawing;
namespace IxlaNex {
	public class CreateControlPointsQuarinoAction:IQuarinoAction {
		public CreateControlPointsQuarinoAction() {
		}
		
		/// <summary>
		/// Only skew elements have the four corner positions this action copies.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable variable){
			if (variable is SkewElement){
				return true;
			}
			return false;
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
		private ButtonStepControl m_createControlPointsStep;
		public void StartAction() {
			m_createControlPointsStep=new ButtonStepControl();
			m_createControlPointsStep.ButtonText=Language.Quarino.CREATE_CONTROL_POINTS;
			m_createControlPointsStep.ButtonClicked+=new EventHandler(m_createControlPointsStep_ButtonClicked);
			m_actionsControl.PushControl(m_createControlPointsStep);
		}

		private void m_createControlPointsStep_ButtonClicked(object sender, EventArgs e) {
			CreateControlPoints();
		}

		private void CreateControlPoints(){
			IQuarino app=m_actionsControl.App;
			QuarinoDocument doc=m_actionsControl.App.QuarinoDocument;
			IVariable var=m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			
			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.CREATE_CONTROL_POINTS + " '" +var.Name+"'");
			QuarinoHelper helper=new QuarinoHelper(app,undoList);

			string baseName=var.Name;
			
			// This cast throws if the selected variable is not a SkewElement.
			SkewElement skewElement=(SkewElement)var;
			// Names are built as the base name plus "Point1" through "Point4". Any name already
			// taken falls back to a generated "point" name.
			baseName = Utils.GetBaseName(baseName) + "Point";

			string name1=baseName+"1";
			if (doc.Calculator[name1] != null){
				name1=doc.Calculator.GenerateNewName("point");
			}
			// Each point starts at the matching corner's current coordinates, so the shape does
			// not move when the links are added.
			PointElement point1=new PointElement(skewElement.Pos1.X,skewElement.Pos1.Y);
			point1.Name=name1;
			helper.AddVariable(point1);

			string name2=baseName+"2";
			if (doc.Calculator[name2] != null){
				name2=doc.Calculator.GenerateNewName("point");
			}
			PointElement point2=new PointElement(skewElement.Pos2.X,skewElement.Pos2.Y);
			point2.Name=name2;
			helper.AddVariable(point2);
			
			string name3=baseName+"3";
			if (doc.Calculator[name3] != null){
				name3=doc.Calculator.GenerateNewName("point");
			}
			PointElement point3=new PointElement(skewElement.Pos3.X,skewElement.Pos3.Y);
			point3.Name=name3;
			helper.AddVariable(point3);

			string name4=baseName+"4";
			if (doc.Calculator[name4] != null){
				name4=doc.Calculator.GenerateNewName("point");
			}
			PointElement point4=new PointElement(skewElement.Pos4.X,skewElement.Pos4.Y);
			point4.Name=name4;
			helper.AddVariable(point4);

			// The skew element's draw operations are used only to choose the collection that
			// receives the new points.
			IDrawOperation [] drawOps=doc.DrawOrderManager.FindDrawOperations(var);
			// cache this variable
			DrawOperationCollection parent=doc.DrawOrderManager;
			// if the selected object is the variable then use its parent
			if (app.DrawOrderControl.SelectedDrawOperation != null && app.DrawOrderControl.SelectedDrawOperation.Tag==var){
				parent=doc.DrawOrderManager.GetParent(app.DrawOrderControl.SelectedDrawOperation);
			}else if (drawOps.Length>0){
				parent=doc.DrawOrderManager.GetParent(drawOps[0]);
			}
			
			
			IDrawOperation op1=DrawOrderManager.GetStandardDrawOperation(point1);
			helper.AddDrawOperation(op1,parent,-1);
			
			IDrawOperation op2=DrawOrderManager.GetStandardDrawOperation(point2);
			helper.AddDrawOperation(op2,parent,-1);
			
			IDrawOperation op3=DrawOrderManager.GetStandardDrawOperation(point3);
			helper.AddDrawOperation(op3,parent,-1);
			
			IDrawOperation op4=DrawOrderManager.GetStandardDrawOperation(point4);
			helper.AddDrawOperation(op4,parent,-1);
			
			// Each reference links one skew corner property to its point's Pos property.
			Reference ref1=new Reference(skewElement,"Pos1",point1,"Pos");
			helper.AddReference(ref1);

			Reference ref2=new Reference(skewElement,"Pos2",point2,"Pos");
			helper.AddReference(ref2);			

			Reference ref3=new Reference(skewElement,"Pos3",point3,"Pos");
			helper.AddReference(ref3);			
			
			Reference ref4=new Reference(skewElement,"Pos4",point4,"Pos");
			helper.AddReference(ref4);

			// Each corner's expression is set to its point's name followed by ".Pos", so the
			// corner follows the point.
			helper.AddExpression(var.Name+".Pos1",name1+".Pos");
			helper.AddExpression(var.Name+".Pos2",name2+".Pos");
			helper.AddExpression(var.Name+".Pos3",name3+".Pos");
			helper.AddExpression(var.Name+".Pos4",name4+".Pos");

			helper.Refresh();

			app.AddUndo(undoList);
			// The skew element's own name is passed on here, not the name of any new point.
			m_actionsControl.AddVariable(m_selectedVariable);
		}
	}
}
