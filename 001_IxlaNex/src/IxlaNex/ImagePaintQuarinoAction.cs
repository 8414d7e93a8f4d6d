/*
 * Opens a paint dialog on the bitmap of the selected image element. If the dialog is accepted, the
 * painted bitmap is stored back into the element as one undoable change. StartAction shows a
 * ButtonStepControl, and clicking its button runs ImagePaint.
 */
using System;
using System.Drawing;
using ExpressionLib;

using IxlaNex;
using System.Windows.Forms;

namespace IxlaNex
{
	public class ImagePaintQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private ButtonStepControl m_imagePaintStep;

		public ImagePaintQuarinoAction()
		{
		}

		public static bool CanPerformActionOnVariable(IVariable variable)
		{
			// Only ImageElement variables can be painted; all others return false.
			if(variable is ImageElement)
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
			m_imagePaintStep = new ButtonStepControl();
			m_imagePaintStep.ButtonText = "Paint Image...";
			m_actionsControl.PushControl(m_imagePaintStep);
			m_imagePaintStep.ButtonClicked += new EventHandler(m_imagePaintStep_ButtonClicked);
		}

		private void m_imagePaintStep_ButtonClicked(object sender, EventArgs e)
		{
			ImagePaint();
		}

		private void ImagePaint()
		{
			IQuarino app = m_actionsControl.App;

			IVariable oldVar = app.QuarinoDocument.Calculator[m_selectedVariable];
			ImageElement imageElement = (ImageElement)oldVar;
			System.Drawing.Bitmap b = imageElement.Image;

			// With no image yet, painting starts on a blank 300x200 32-bit ARGB canvas. Otherwise
			// the dialog works on a clone, so cancelling leaves the element's own bitmap
			// unchanged.
			if (b == null)
				b = new Bitmap(300, 200, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			else
				b = (Bitmap)b.Clone();

			DrawImageForm df = new DrawImageForm(b);
			if (df.ShowDialog() == DialogResult.OK)
			{
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction("Paint Image '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undoAction);

				// The copy is taken before the image is replaced, so it holds the pre-paint state.
				// imageElement is the same object as oldVar, so oldVar receives df.Bmp. The helper
				// gets the copy first and the live element second.
				IVariable newVar = oldVar.Copy();
				imageElement.Image = df.Bmp;
				helper.ChangedImage(newVar, oldVar);

				helper.Refresh();
				app.AddUndo(undoAction);
				m_actionsControl.AddVariable(m_selectedVariable);
			}
			// The collection runs whether or not the dialog was accepted.
			GC.Collect();
		}
	}
}
