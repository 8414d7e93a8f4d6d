/*
 * Builds a polygon element from a selected rectangle or ellipse and leaves the original shape in
 * place. The button step calls CreatePolygon, which dispatches on the variable's type. Both paths
 * copy the brush and select the polygon. When the shape's draw operation is the selected one, they
 * also insert the polygon's draw operation right after it. Each path records one undo step.
 */
using System;

namespace IxlaNex {
	public class CreatePolygonQuarinoAction:IQuarinoAction {
		public CreatePolygonQuarinoAction() {
		}
		
		/// <summary>
		/// Only these two types have a polygon conversion below.
		/// </summary>
		public static bool CanPerformCreatePolygonActionOnVariable(IVariable var){
			if (var is RectangleElement){
				return true;
			}
			if (var is EllipseElement){
				return true;
			}
			return false;

		}
		
		private ButtonStepControl m_createStep;
		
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
		public void StartAction() {
			m_createStep=new ButtonStepControl();
			m_createStep.ButtonText=Language.Quarino.CREATE_POLYGON;
			m_createStep.ButtonClicked+=new EventHandler(m_createStep_ButtonClicked);
			m_actionsControl.PushControl(m_createStep);
		}

		private void m_createStep_ButtonClicked(object sender, EventArgs e) {
			CreatePolygon();
		}

		/// <summary>
		/// For any other variable type, this method does nothing.
		/// </summary>
		private void CreatePolygon(){
			IVariable var=m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (var is RectangleElement){
				// it is a rectangle
				CreatePolygonRectangle();
				return;
			}
			if (var is EllipseElement){
				// it is an ellipse
				CreatePolygonEllipse();
				return;
			}
		}
		
		/// <summary>
		/// Uses the same sampling as the curve action but with 32 points, 11.25 degrees apart. For
		/// a 100 by 100 rectangle at the origin, i=8 (pi/2) gives (50,100).
		/// </summary>
		public static PointCollection FromEllipse(System.Drawing.RectangleF rectangle){
			System.Drawing.PointF mid=new System.Drawing.PointF(rectangle.X+rectangle.Width*0.5f,rectangle.Y+rectangle.Height*0.5f);
			float xRad=rectangle.Width*0.5f,yRad=rectangle.Height*0.5f;
			
			float current=0f;

			float max=32;
			PointCollection points=new PointCollection();
			for(int i=0;i<max;i++){
				current=(i/max)*2*(float)Math.PI;
				
				points.AddPoint(new System.Drawing.PointF((float)Math.Cos(current)*xRad+mid.X,(float)Math.Sin(current)*yRad+mid.Y));
			}
			return points;
		}

		private void CreatePolygonEllipse(){
			IQuarino app=m_actionsControl.App;

			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.CREATE_POLYGON);
			QuarinoHelper helper=new QuarinoHelper(app,undoList);

			QuarinoDocument doc=app.QuarinoDocument;

			EllipseElement ellipse=(EllipseElement)doc.Calculator[m_selectedVariable];
			PolygonElement polygon=new PolygonElement();
			polygon.Points=FromEllipse(ellipse.Rectangle);
			// The polygon is given a fresh name generated from the shape's base name plus
			// "Polygon".
			polygon.Name=doc.Calculator.GenerateNewName(Utils.GetBaseName(ellipse.Name)+"Polygon");
			polygon.Brush=ellipse.Brush;
			helper.AddVariable(polygon);
			
			helper.SelectVariable(polygon);

			IDrawOperation op=app.DrawOrderControl.SelectedDrawOperation;
			// A draw operation is added only when the selected one belongs to the ellipse. It goes
			// at index + 1, so the polygon is drawn right after the ellipse.
			if (op != null && op.Tag.Name == m_selectedVariable){
				// cache the parent
				DrawOperationCollection parent=doc.DrawOrderManager.GetParent(op);
				int index=parent.IndexOf(op);
				IDrawOperation newDrawOp=DrawOrderManager.GetStandardDrawOperation(polygon);
				helper.AddDrawOperation(newDrawOp,parent,index+1);
				helper.SelectDrawOperation(newDrawOp);
			}

			helper.Refresh();

			app.AddUndo(undoList);
			m_actionsControl.AddVariable(polygon.Name);
		}
		private void CreatePolygonRectangle(){
			IQuarino app=m_actionsControl.App;

			// Unlike the other actions, this undo label does not include the variable name.
			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.CREATE_POLYGON);
			QuarinoHelper helper=new QuarinoHelper(app,undoList);

			QuarinoDocument doc=app.QuarinoDocument;

			RectangleElement rect=(RectangleElement)doc.Calculator[m_selectedVariable];
			PolygonElement polygon=new PolygonElement();
			// Corners run (X,Y), (X+W,Y), (X+W,Y+H), (X,Y+H). For example, X=10, Y=20, Width=30,
			// Height=40 give (10,20), (40,20), (40,60), (10,60).
			polygon.Points=new PointCollection(new System.Drawing.PointF[4]{
				new System.Drawing.PointF(rect.X,rect.Y),
				new System.Drawing.PointF(rect.X+rect.Width,rect.Y),
				new System.Drawing.PointF(rect.X+rect.Width,rect.Y+rect.Height),
				new System.Drawing.PointF(rect.X,rect.Y+rect.Height) });
			polygon.Name=doc.Calculator.GenerateNewName(Utils.GetBaseName(rect.Name)+"Polygon");
			polygon.Brush=rect.Brush;
			helper.AddVariable(polygon);
			
			helper.SelectVariable(polygon);

			IDrawOperation op=app.DrawOrderControl.SelectedDrawOperation;
			// This follows the same insertion rule as the ellipse path, placing the polygon right
			// after the rectangle's selected draw operation.
			if (op != null && op.Tag.Name == m_selectedVariable){
				// cache the parent
				DrawOperationCollection parent=doc.DrawOrderManager.GetParent(op);
				int index=parent.IndexOf(op);
				IDrawOperation newDrawOp=DrawOrderManager.GetStandardDrawOperation(polygon);
				helper.AddDrawOperation(newDrawOp,parent,index+1);
				helper.SelectDrawOperation(newDrawOp);
			}

			helper.Refresh();

			app.AddUndo(undoList);
			m_actionsControl.AddVariable(polygon.Name);
		}
	}
}
