/*
 * Groups one edit of the app's current Quarino document. The constructor turns expression
 * evaluation off, callers then validate a new variable name and add the variable with its draw
 * operation while undo steps are recorded, and Refresh turns evaluation back on and performs only
 * the refreshes those edits flagged. Callers should check NotReady first, because with no document
 * the other methods would work on a null document.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class AnimateQuarinoHelper
    {
        IStickman m_app;
        QuarinoDocument m_doc;
        bool m_notReady;
        UndoSubUndoListAction m_undoAction;
        /// <summary>
        /// These flags are set by edits and read by Refresh, so each refresh runs at most once per
        /// Refresh call, however many variables were added.
        /// </summary>
        bool m_refreshContainers;
        bool m_refreshCanvasDrawOrder;
        bool m_refreshGraphics;

        public AnimateQuarinoHelper(IStickman app, UndoSubUndoListAction undoAction)
        {
            m_app = app;
            m_doc = m_app.QuarinoDocument;
            m_undoAction = undoAction;
            if (m_doc == null) { m_notReady = true; return; }
            // Evaluation stays off until Refresh sets it back to true.
            m_doc.RunExpressions = false;
        }

        public bool NotReady
        {
            get { return m_notReady; }
        }

        public string AskNewVariableName(string message, string title)
        {
            string name = Win32.InputBoxForm.InputBox(message, title, "");
            // A cancel (null) or a blank entry returns null with no message. Invalid or taken
            // names show a message and also return null, so null always means there is no usable
            // name.
            if (name == null || name.Trim() == "") { return null; }
            if (!m_doc.Calculator.IsValidName(name))
            {
                MessageBox.Show(Language.Quarino.INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE,
                    Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // A non-null lookup means a variable with this name already exists.
            if (m_doc.Calculator[name] != null)
            {
                //show message
                MessageBox.Show(Language.Quarino.NAME_IS_ALREADY_TAKEN + ".",
                    Language.Quarino.RENAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return name;
        }

        public void AddVariableAndDrawOperation(IVariable var)
        {
            m_doc.Calculator.AddNew(var);
            m_undoAction.AddSubUndo(new AddVariableSubUndo(m_app, var));
            IDrawOperation selOp = m_app.SelectedDrawOperation;
            IDrawOperation drawOp = DrawOrderManager.GetStandardDrawOperation(var);
            // The new draw operation goes right after the selected one if there is a selection;
            // otherwise it is appended to the top collection.
            if (selOp != null)
            {
                //add new draw operation after selected operation
                m_doc.DrawOrderManager.AddChildAfterOperation(selOp, drawOp);
            }
            else
            {
                //add new draw operation at the end of the draw list
                m_doc.GetTopCollection(m_app).AddChild(drawOp);
            }
            m_undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, m_doc, drawOp, true));
            m_refreshContainers = true;
            m_refreshCanvasDrawOrder = true;
            m_refreshGraphics = true;
        }

        public void Refresh()
        {
            m_doc.RunExpressions = true;
            if (m_refreshContainers)
            {
                string stickman = m_app.SelectedFigure;
                // Removing and then re-adding the selected figure rebuilds its entries in both
                // graphs from the updated document. Each refresh also records a sub-action in the
                // same undo action.
                m_app.StickmanDocument.DrawOrderGraph.RemoveStickman(stickman);
                m_app.StickmanDocument.ParentGraph.RemoveStickman(stickman);
                m_app.StickmanDocument.DrawOrderGraph.AddStickman(stickman, m_doc);
                m_app.StickmanDocument.ParentGraph.AddStickman(stickman, m_doc);
                m_undoAction.AddSubAction(new RefreshFigureContainersSubAction(m_app, stickman));
            }
            if (m_refreshCanvasDrawOrder)
            {
                StickmanRefresh.RefreshCanvasDrawOrder(m_app);
                m_undoAction.AddSubAction(new RefreshCanvasDrawOrderSubAction(m_app));
            }

            if (m_refreshGraphics)
            {
                m_app.RefreshGraphics();
                m_undoAction.AddSubAction(new RefreshGraphicsSubAction(m_app));
            }
        }
    }
}
