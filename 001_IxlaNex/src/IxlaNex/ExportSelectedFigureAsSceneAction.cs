/*
 * Saves a scene file that contains only the selected figure. The whole StickmanDocument is copied,
 * every other figure and its related data is deleted from the copy, and the copy is saved to a
 * file chosen in a save dialog.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class ExportSelectedFigureAsSceneAction
    {
        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        private static string GetExportStickmanSceneFile()
        {
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.Filter = FileFilter.STICKMAN_FILTER;
            if (dlg.ShowDialog() == DialogResult.OK)
                return dlg.FileName;

            return null;
        }

        public static void ExportSelectedFigureAsScene(IStickman app)
        {
            StickmanDocument doc = app.StickmanDocument;

            StickmanDocument doc2 = doc.Copy();
            string figure = app.SelectedFigure;

            if (figure == null)
                return;

            string sceneFile = GetExportStickmanSceneFile();

            if (sceneFile == null)
                return;

            string[] figures = doc.GetFigures();

            foreach (string figure2 in figures)
            {
                if (figure2 == figure)
                    continue;

                // Deletions act on doc2, so the open document keeps all its figures.
                doc2.DeleteFigureAndAllRelatedData(figure2);
            }

            try
            {
                doc2.Save(sceneFile);
            }
            catch (Exception ex)
            {
                // A failed save is reported through Development.Error and not rethrown.
                Development.Error(ex);
            }
        }
    }
}
