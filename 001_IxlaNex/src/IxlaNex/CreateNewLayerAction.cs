/*
 * Adds a new layer, a MatrixElement named by the user, to the current QuarinoDocument through an
 * AnimateQuarinoHelper, and records it as one undo entry named New Layer.
 */
using System.Windows.Forms;
using UndoHandling;

namespace IxlaNex
{
    public class CreateNewLayerAction
    {
        public static void CreateNewLayer(IStickman app)
        {
            UndoSubUndoListAction undoAction
                = new UndoSubUndoListAction("New Layer");

            AnimateQuarinoHelper helper = new AnimateQuarinoHelper(app, undoAction);

            // Each early return below drops the undo list without registering it.
            if (helper.NotReady)
                return;

            QuarinoDocument quarinoDocument = app.QuarinoDocument;

            if (quarinoDocument == null)
                return;

            string var = helper.AskNewVariableName("Layer Name:", "New Layer");

            if (var == null)
                return;

			MatrixElement matrixElement = new MatrixElement();
			matrixElement.Name = var;
			helper.AddVariableAndDrawOperation(matrixElement);
			
            helper.Refresh();
			
			app.UndoManager.AddUndo(undoAction);
        }
    }
}
