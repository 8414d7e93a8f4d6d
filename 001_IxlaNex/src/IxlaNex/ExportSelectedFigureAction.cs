using System.Windows.Forms;

namespace IxlaNex
{
    public class ExportSelectedFigureAction
    {
        /// <summary>
        /// Saves only the selected figure's QuarinoDocument. Nothing happens when no figure is
        /// selected or the dialog is cancelled.
        /// </summary>
        public static void ExportSelectedFigure(IStickman app)
        {
            string figure = app.SelectedFigure;

            if (figure == null)
                return;
            
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.Filter = FileFilter.QUARINO_FILTER;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // GetFigure can return null here, in which case nothing is saved.
                QuarinoDocument doc
                = app.StickmanDocument.GetFigure(figure);

                if (doc != null)
                    doc.SaveToFile(dlg.FileName);
            }
        }
    }
}
