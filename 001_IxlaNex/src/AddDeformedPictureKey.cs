/*
 * Lets the user pick an image file, shape it in a deformation dialog, and add the result to the
 * scene as a new uniquely named figure with an undo entry; Run does nothing, and AddPicture does
 * all the work.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using UndoHandling;
using IxlaNex;

public class AddDeformedPictureKey : IFunctionalityKey, IAddDeformedPictureKey
{
	IStickman m_form;

	public AddDeformedPictureKey(IStickman form)
	{
		m_form = form;
	}
	public void Run()
	{
	}

	public void AddPicture()
	{
		AddDeformedPictureForm form = new AddDeformedPictureForm();
		OpenFileDialog dialog = new OpenFileDialog();
		dialog.Filter = "All Pictures|*.png;*.bmp;*.gif;*.jpg;*.tif";
		if (dialog.ShowDialog() == DialogResult.OK)
		{			
			string path = dialog.FileName;
			Bitmap image;
			try
			{
				image = new Bitmap(path);
				// Forces 96 dpi so that the image's size in the dialog does not depend on the
				// resolution stored in the file.
				image.SetResolution(96f, 96f);
			}
			catch (Exception error)
			{
				MessageBox.Show(error.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Copies the pixels into a new bitmap and disposes the loaded one, so the image file
			// is not left locked.
			Bitmap bitmap = new Bitmap(image);
			image.Dispose();

			form.OriginalImage = bitmap;

			if (form.ShowDialog() == DialogResult.OK)
			{
				QuarinoDocument document = new QuarinoDocument(m_form.StickmanDocument.TimeServer, m_form.RenderBox, form.ResultDocument.Copy());
								
				string figure = m_form.StickmanDocument.GenerateStickmanName(Path.GetFileNameWithoutExtension(path));

				document.RunExpressions = true;

				// The selection is captured before and after the add so that undo and redo can
				// each restore the matching selection.
				SelectedFigureView oldSelection = new SelectedFigureView(m_form);

				AddFigureAction.AddStickman(m_form, figure, "", document);

				SelectedFigureView newSelection = new SelectedFigureView(m_form);

				IUndoAction action = new UndoAddStickman(m_form, figure, "", document, oldSelection, newSelection);
				m_form.UndoManager.AddUndo(action);

				m_form.RefreshGraphics();

			}

		}
		
	}
}
