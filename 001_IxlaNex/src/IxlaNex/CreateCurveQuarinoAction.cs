/*
 * Builds a new curve element from eight points on a selected ellipse's outline. CreateCurve clones
 * the ellipse's brush and selects the curve. When the ellipse's draw operation is the selected
 * one, it also inserts a draw operation for the curve just after it. All changes form one undo
 * step.
 */
using System;

namespace IxlaNex {
	public class CreateCurveQuarinoAction:IQuarinoAction {
		public static bool CanPerformCreateCurveActionOnVariable(IVariable variable){
			if (variable is EllipseElement){
				return true;
			}
			return false;

		}
		public CreateCurveQuarinoAction() {
		}
		private ButtonStepControl m_createCurveStep;
		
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
			m_createCurveStep=new ButtonStepControl();
			m_createCurveStep.ButtonText=Language.Quarino.CREATE_CURVE;
			m_createCurveStep.ButtonClicked+=new EventHandler(m_createCurveStep_ButtonClicked);
			m_actionsControl.PushControl(m_createCurveStep);
		}

		private void m_createCurveStep_ButtonClicked(object sender, EventArgs e) {
			CreateCurve();
		}
		private void CreateCurve(){
			IQuarino app=m_actionsControl.App;
			QuarinoDocument doc=app.QuarinoDocument;

			UndoSubUndoListAction undoList=new UndoSubUndoListAction(Language.Quarino.CREATE_CURVE + " '" +m_selectedVariable+"'");
			QuarinoHelper helper=new QuarinoHelper(app,undoList);

			EllipseElement ellipse=(EllipseElement)doc.Calculator[m_selectedVariable];
			string baseName=Utils.GetBaseName(m_selectedVariable);
			
			
			// A fresh name is always generated from the base name plus "Curve", with no attempt to
			// use that name directly.
			string curveName=doc.Calculator.GenerateNewName(baseName + "Curve");
			CurveElement curve=new CurveElement();
			curve.Name=curveName;
			curve.Points=FromEllipse(ellipse.Rectangle);
			// The curve receives a clone of the ellipse brush rather than the ellipse's own brush
			// object.
			curve.Brush=ellipse.Brush.Clone();
			helper.AddVariable(curve);
			
			helper.SelectVariable(curve);

			IDrawOperation op=app.DrawOrderControl.SelectedDrawOperation;
			// If the ellipse's draw operation is not the one selected, the curve gets no draw
			// operation here.
			if (op != null && op.Tag.Name == m_selectedVariable){
				// cache the parent
				DrawOperationCollection parent=doc.DrawOrderManager.GetParent(op);
				int index=parent.IndexOf(op);
				IDrawOperation newDrawOp=DrawOrderManager.GetStandardDrawOperation(curve);
				// Using index + 1 places the curve directly after the ellipse in the same
				// collection.
				helper.AddDrawOperation(newDrawOp,parent,index+1);
				helper.SelectDrawOperation(newDrawOp);
			}

			helper.Refresh();

			app.AddUndo(undoList);
			m_actionsControl.AddVariable(curve.Name);
		}
		/// <summary>
		/// Samples the ellipse at 8 evenly spaced angles, 45 degrees apart, starting at angle 0.
		/// For the rectangle (0,0,100,50), the centre is (50,25) and the radii are 50 and 25. So
		/// i=0 gives (100,25), and i=2, at pi/2, gives (50,50).
		/// </summary>
		public static PointCollection FromEllipse(System.Drawing.RectangleF rectangle){
			System.Drawing.PointF mid=new System.Drawing.PointF(rectangle.X+rectangle.Width*0.5f,rectangle.Y+rectangle.Height*0.5f);
			float xRad=rectangle.Width*0.5f,yRad=rectangle.Height*0.5f;
			
			float current=0f;

			float max=8;
			PointCollection points=new PointCollection();
			for(int i=0;i<max;i++){
				// Because max is a float, i/max yields a fraction rather than doing integer
				// division.
				current=(i/max)*2*(float)Math.PI;
				
				points.AddPoint(new System.Drawing.PointF((float)Math.Cos(current)*xRad+mid.X,(float)Math.Sin(current)*yRad+mid.Y));
			}
			return points;
		}
	}
}
