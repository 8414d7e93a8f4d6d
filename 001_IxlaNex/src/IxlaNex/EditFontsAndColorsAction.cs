/*
 * Opens the edit dialog on a copy of the selected figure and applies the edits to the real figure
 * only when the dialog returns OK.
 */
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for EditFontsAndColorsAction.
	/// </summary>
	public class EditFontsAndColorsAction
	{
		public static void EditFontsAndColors(IStickman app)
		{
			EditStickmanForm form=new EditStickmanForm();
			if (app.SelectedFigure!=null)
			{
				QuarinoDocument figure=app.StickmanDocument.GetFigure(app.SelectedFigure);
				form.Doc=figure.Copy();
				if (form.ShowDialog()==DialogResult.OK)
				{
					form.ApplyChangesTo(figure);
					app.RefreshGraphics();
				}
			}
		}
	}
}
