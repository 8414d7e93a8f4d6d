/*
 * Offers a single Texture Paint button for ellipse, curve, polygon and rectangle variables, which
 * opens a texture-paint dialog on the shape's outline given as a polygon. Accepting the dialog
 * adds a new image variable at the dialog's offset and inserts its draw operation right after the
 * currently selected one. All of these changes are recorded as one undo action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExpressionLib;

namespace IxlaNex
{
	public class TexturePaintQuarinoAction : IQuarinoAction
	{
		#region Static
		public static bool CanPerformActionOnVariable(IVariable variable)
		{
			if (variable is EllipseElement) return true;
			if (variable is CurveElement) return true;
			if (variable is PolygonElement) return true;
			if (variable is RectangleElement) return true;
			return false;
		}
		#endregion
		
		
		private QuarinoActionsControl	m_actionsControl;

		private ButtonStepControl		m_texturePaintStep;
		private string					m_selectedVariable = null;
		
		public TexturePaintQuarinoAction()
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
			m_texturePaintStep = new ButtonStepControl();
			m_texturePaintStep.ButtonClicked += new EventHandler(m_texturePaintStep_ButtonClicked);
			m_texturePaintStep.ButtonText = "Texture Paint...";
			m_actionsControl.PushControl(m_texturePaintStep);
		}
		
		private void m_texturePaintStep_ButtonClicked(object sender, EventArgs e)
		{
			DoTexturePaint();
		}

		public void DoTexturePaint()
		{
			IQuarino quarino					= this.m_actionsControl.App;
			QuarinoDocument quarinoDocument	= this.m_actionsControl.App.QuarinoDocument;

			TexturePaintForm form = new TexturePaintForm();
			IVariable newVar = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (newVar is EllipseElement)
			{
				// An ellipse is converted to a polygon from its bounding rectangle.
				form.Polygon	= CreatePolygonQuarinoAction.FromEllipse(((EllipseElement)newVar).Rectangle);
			}
			else if (newVar is CurveElement)
			{
				CurveElement curve = (CurveElement)newVar;
                // Curves and polygons need at least three points, otherwise an error is shown and
                // no dialog opens; a curve's points are first passed through
                // Utils.LazyCatmullCurve.
                if (curve.Points.Count > 2)
                    form.Polygon = new PointCollection(Utils.LazyCatmullCurve(curve.Points.GetPoints(), true));
                else
                {
                    MessageBox.Show("The curve needs at least 3 points", "Can't Create Texture", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return; 
                }
			}
			else if (newVar is PolygonElement)
			{
                PolygonElement polygon = (PolygonElement)newVar;
                if (polygon.Points.Count > 2)
                    form.Polygon = ((PolygonElement)newVar).Points;
                else
                {
                    MessageBox.Show("The polygon needs at least 3 points", "Can't Create Texture", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
			}
			else if (newVar is RectangleElement)
			{
				RectangleElement rect = (RectangleElement)newVar;
				// For X=10, Y=20, Width=30 and Height=40, the corners are (10,20), (40,20),
				// (40,60) and (10,60).
				form.Polygon	= new PointCollection(new PointF[] {
								new PointF(rect.X, rect.Y),
								new PointF(rect.X + rect.Width, rect.Y),
								new PointF(rect.X + rect.Width, rect.Y + rect.Height),
								new PointF(rect.X, rect.Y + rect.Height)});
			}
			
			// Cancelling the dialog leaves the document unchanged and records no undo step.
			if (form.ShowDialog() == DialogResult.OK)
			{
				UndoSubUndoListAction action = new UndoSubUndoListAction("Texture Paint '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(quarino, action);
				ImageElement imageVar	= new ImageElement();
				imageVar.Image = form.GeneratedImage;
				// The name is built from the shape's name plus Image and made unique by the
				// Calculator.
				imageVar.Name = quarinoDocument.Calculator.GenerateNewName(Utils.GetBaseName(m_selectedVariable + "Image"));
				imageVar.X = form.Offset.X;
				imageVar.Y = form.Offset.Y;
				helper.AddVariable(imageVar);
				
				IDrawOperation refDrawOperation = quarino.DrawOrderControl.SelectedDrawOperation;
				DrawOperationCollection refDrawOperationParent = quarinoDocument.DrawOrderManager.GetParent(refDrawOperation);
				// The image is drawn right after the selected draw operation in the same parent: a
				// selection at index 2 puts the image at index 3.
				int index = refDrawOperationParent.IndexOf(refDrawOperation) + 1;
				IDrawOperation drawOperation = DrawOrderManager.GetStandardDrawOperation(imageVar);
				helper.AddDrawOperation(drawOperation, refDrawOperationParent, index);
				helper.SelectDrawOperation(drawOperation);
				helper.SelectVariable(imageVar);
				helper.Refresh();
                quarino.AddUndo(action);
				// The actions control is told about the new image by name after the undo step has
				// been added.
				m_actionsControl.AddVariable(imageVar.Name);
			}
		}
	}
}
