/*
 * Merges the figures of a scene file chosen in an open dialog into the current StickmanDocument,
 * then refreshes all views through a StickmanHelper.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class ImportSceneAction
    {
        private static string GetOpenSceneFileName()
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = FileFilter.STICKMAN_FILTER;
            if (dlg.ShowDialog() == DialogResult.OK)
                return dlg.FileName;

            return null;
        }

        public static void ImportScene(IStickman app)
        {
            string sceneFile = GetOpenSceneFileName();

            if (sceneFile == null)
                return;

            StickmanDocument fromDoc = null;
            try
            {
                // A file that fails to load is reported through Development.Error, and the import
                // ends before the current document is touched.
                fromDoc = new StickmanDocument(sceneFile, app.RenderBox);
            }
            catch (Exception ex)
            {
                Development.Error(ex);
                return;
            }
			
			fromDoc.GetFigures();
			
            StickmanDocument toDoc = app.StickmanDocument;

            string[] figures = fromDoc.GetFigures();

            foreach (string fig in figures)
            {
                QuarinoDocument doc = toDoc.GetFigure(fig);
            }

            toDoc.Merge(fromDoc);

            // No undo entry is registered for the merge, and the helper is given null in place of
            // an undo list.
            StickmanHelper helper = new StickmanHelper(app, null);
            helper.RefreshEverything();
        }
    }
}
