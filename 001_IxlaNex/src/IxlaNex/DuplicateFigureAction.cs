/*
 * Duplicates the selected figure under a name taken from DuplicateInfoForm. The figure's
 * QuarinoDocument is copied and added as a new figure, then the frame managers of the tool types
 * ticked in the form are copied under the new name. Two undo entries result: one adds the figure,
 * and one holds the added frame managers and a key frame refresh.
 */
using System;
using System.Windows.Forms;
using UndoHandling;

namespace IxlaNex
{
    public class DuplicateFigureAction
    {
        public static void DuplicateFigure(IStickman app)
        {
            string figure = app.SelectedFigure;

            // nothing to do without a selection
            if (figure == null)
                return;

            StickmanDocument doc = app.StickmanDocument;

            DuplicateInfoForm duplicateInfoForm = new DuplicateInfoForm();
            duplicateInfoForm.StickmanDocument = doc;
            duplicateInfoForm.Figure = figure;

            // Cancelling the dialog leaves the document unchanged.
            if (duplicateInfoForm.ShowDialog() != DialogResult.OK)
                return;

            string newFigureName = duplicateInfoForm.NewName;
            string oldFigureFile = doc.GetStickmanListItem(figure).Filename;
            QuarinoDocument newDoc = doc.GetFigure(figure).Copy();

			// we need to set the Time server otherwise in the --game mode the gameTimeBacking value is wrong
			newDoc.TimeServer = doc.TimeServer;

			// One selection view is captured before AddStickman and another after the managers are
			// copied, so UndoAddStickman can restore either selection.
			SelectedFigureView oldSelect = new SelectedFigureView(app);
			AddFigureAction.AddStickman(app, newFigureName, oldFigureFile, newDoc);

			UndoSubUndoListAction undoListAction = new UndoSubUndoListAction("Copy Animation Data");
			
            // Copy FrameManager stuff as well
            IFrameManager[] managers = doc.GetFrameManagers(figure);

            // Only these five tool types can be skipped through the form; managers of any other
            // type are always copied.
            foreach (IFrameManager manager in managers)
            {
                if (manager.ToolType == STICKMAN_TOOL_TYPE.DRAWING
                    && !duplicateInfoForm.DuplicateDrawings)
                    continue;

                if (manager.ToolType == STICKMAN_TOOL_TYPE.QUARINO
                    && !duplicateInfoForm.DuplicateElements)
                    continue;

                if (manager.ToolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS
                    && !duplicateInfoForm.DuplicateControlPoints)
                    continue;

                if (manager.ToolType == STICKMAN_TOOL_TYPE.SWITCH
                    && !duplicateInfoForm.DuplicateSwitches)
                    continue;

                if (manager.ToolType == STICKMAN_TOOL_TYPE.MATRIX
                    && !duplicateInfoForm.DuplicateMatrix)
                    continue;

                string oldManagerPath = manager.PathKey;

                // Essential new name
                string newManagerPath = newFigureName;
                // Only the part from the first backslash on is kept; with the new name Copy,
                // Fig\Root becomes Copy\Root and Fig becomes Copy.
                int loc = oldManagerPath.IndexOf("\\");
                if (loc != -1)
                    newManagerPath += oldManagerPath.Substring(loc);

                // Remove any existing frame manager
                doc.RemoveFrameManager(manager.ToolType, newManagerPath);

                // Now add the frame manager of the duplicated object

                IFrameManager managerCopy = manager.Copy();
                managerCopy.PathKey = newManagerPath;
                doc.AddFrameManager(managerCopy);

                // Each added copy gets its own sub undo in the animation data list.
                undoListAction.AddSubUndo(new AddFrameManagerSubUndo(app, managerCopy));
            }

            app.RefreshSelectedKeyFrames();
			undoListAction.AddSubAction(new RefreshKeyframesSubAction(app, true));
			SelectedFigureView newSelect = new SelectedFigureView(app);
			
			UndoAddStickman undoAction = new UndoAddStickman(app,
                                                 newFigureName,
                                                 oldFigureFile,
                                                 newDoc, oldSelect, newSelect);

            // The figure entry is pushed before the animation data entry.
            app.UndoManager.AddUndo(undoAction);
			app.UndoManager.AddUndo(undoListAction);
        }
    }
}
