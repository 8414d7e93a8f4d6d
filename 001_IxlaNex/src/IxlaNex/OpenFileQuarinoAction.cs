/*
 * Lets the user load a picture file into an image or deform variable as one undoable step.
 * StartAction shows a SelectFileStepControl limited to picture types. When that control reports a
 * chosen file, OpenFile looks the selected variable up by name in the document's calculator and
 * dispatches on its runtime type. Both loaders read the file into a 96 dpi bitmap, take a snapshot
 * of the variable, swap in the new bitmap and record the change through QuarinoHelper before
 * adding the undo entry. QuarinoActionsControl and SelectedVariable must be set before StartAction
 * runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for OpenFileQuarinoAction.
	/// </summary>
	public class OpenFileQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private SelectFileStepControl m_selectFile;

		public OpenFileQuarinoAction()
		{
		}

		#region IQuarinoAction Members

		/// <summary>
		/// Only ImageElement and DeformElement return true, matching the two branches that OpenFile
		/// handles.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable variable) 
		{
			if (variable is ImageElement) 
			{
				return true;
			}
			if (variable is DeformElement) 
			{
				return true;
			}
			return false;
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
			m_selectFile = new SelectFileStepControl();
			// Each filter entry is a caption and its patterns separated by '|'; the first entry
			// combines every extension the later entries list.
			m_selectFile.Filter = "All pictures|*.png;*.bmp;*.gif;*.jpg;*.jpeg;*.tif;*.tiff|Png (*.png)|*.png|Jpg (*.jpg;*.jpeg)|*.jpg;*.jpeg|Gif (*.gif)|*.gif|Tiff (*.tif;*.tiff)|*.tif;*.tiff|Bmp (*.bmp)|*.bmp";
			m_actionsControl.PushControl(m_selectFile);
			m_selectFile.NextClicked += new EventHandler(m_selectFile_NextClicked);
		}

		#endregion

		private void m_selectFile_NextClicked(object sender, EventArgs e)
		{
			OpenFile();
		}

		/// <summary>
		/// The variable is resolved when the file is chosen, not when the action starts; a variable
		/// of any other type is ignored without a message.
		/// </summary>
		private void OpenFile() 
		{
			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (var is ImageElement) 
			{
				OpenFileImage();
			} 
			else if (var is DeformElement) 
			{
				OpenFileDeform();
			}
		}

		private void OpenFileDeform() 
		{
			IQuarino app = m_actionsControl.App;
			DeformElement deform = (DeformElement)app.QuarinoDocument.Calculator[m_selectedVariable];
			try 
			{
				System.GC.Collect();
				Bitmap bitmap = new Bitmap(m_selectFile.SelectedFile);
				bitmap.SetResolution(96, 96);
				// The copy does not depend on the file-backed bitmap, so the original can be
				// disposed at once and the loaded file is no longer held open.
				Bitmap bitmap2 = new Bitmap(bitmap);
				bitmap.Dispose();
				bitmap = null;

				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.OPEN_FILE + " '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undoAction);
				// The snapshot is taken before the image is replaced, so ChangedImage can record
				// both states for undo.
				IVariable oldVariable = deform.Copy();

				deform.Image = bitmap2;

				helper.ChangedImage(oldVariable, deform);
				helper.Refresh();
				app.AddUndo(undoAction);
			} 
			catch (Exception exp) 
			{
				// A file that fails to load leaves the variable unchanged and adds no undo entry;
				// the message box is the only result.
				MessageBox.Show(exp.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void OpenFileImage() 
		{
			IQuarino app = m_actionsControl.App;
			ImageElement image = (ImageElement)app.QuarinoDocument.Calculator[m_selectedVariable];
			try 
			{
				System.GC.Collect();
				Bitmap bitmap = new Bitmap(m_selectFile.SelectedFile);
				bitmap.SetResolution(96, 96);
				Bitmap bitmap2 = new Bitmap(bitmap);
				bitmap.Dispose();
				bitmap = null;

				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.OPEN_FILE + " '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undoAction);
				IVariable oldVariable = image.Copy();

				// Centers the image on the origin: a 200 x 100 bitmap gets X = -100 and Y = -50.
				image.X = -bitmap2.Width / 2f;
				image.Y = -bitmap2.Height / 2f;
				image.Image = bitmap2;
				
				helper.ChangedImage(oldVariable, image);
				helper.Refresh();
				app.AddUndo(undoAction);
			} 
			catch (Exception exp) 
			{
				MessageBox.Show(exp.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}	
	}
}
