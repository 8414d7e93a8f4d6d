/*
 * Reverses and reapplies removing a draw operation from the draw order. The caller passes the
 * parent and index the operation had before removal. The constructor turns the parent into a path,
 * empty for the root, and keeps the tag name and a copy of the operation. Undo inserts a fresh
 * copy at that index, with its tag looked up again by name, and Redo removes whatever sits at that
 * index.
 */
namespace IxlaNex
{
    public class RemoveDrawOperationSubUndo : ISubUndo
    {
        private string m_parentPath;
        private int m_operationIndex;
        private string m_opName;
        private IDrawOperation m_op;
        private IBaseApp m_app;
        private bool m_refreshDrawOrder = false;

        public RemoveDrawOperationSubUndo(IBaseApp app, QuarinoDocument doc,
            DrawOperationCollection parent, int operationIndex, IDrawOperation op, bool refreshDrawOrder)
        {
            m_app = app;
            if (parent == doc.DrawOrderManager)
            {
                m_parentPath = "";
            }
            else
            {
                m_parentPath = doc.DrawOrderManager.PathOf(parent);
            }
            m_operationIndex = operationIndex;
            m_opName = op.Tag.Name;
            m_op = op.Copy(doc.Calculator);
            m_refreshDrawOrder = refreshDrawOrder;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            DrawOperationCollection parent;
            if (m_parentPath == "")
            {
                parent = doc.DrawOrderManager;
            }
            else
            {
                parent = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(m_parentPath);
            }
            IVariable tag = doc.Calculator[m_opName];
            // A new copy is made on each Undo, so the stored operation stays out of the document
            // and repeated cycles each insert a separate instance.
            IDrawOperation op = m_op.Copy(doc.Calculator);
            op.Tag = tag;
            parent.Insert(m_operationIndex, op);
            if (m_app is IQuarino && m_refreshDrawOrder)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                // This record calls RefreshData without an argument, while the add-operation
                // record passes true.
                quarinoApp.DrawOrderControl.RefreshData();
            }
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            DrawOperationCollection parent;
            if (m_parentPath == "")
            {
                parent = doc.DrawOrderManager;
            }
            else
            {
                parent = (DrawOperationCollection)doc.DrawOrderManager.FindByPath(m_parentPath);
            }
            parent.RemoveChild(parent.ByIndex(m_operationIndex));
            if (m_app is IQuarino && m_refreshDrawOrder)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                quarinoApp.DrawOrderControl.RefreshData();
            }
        }
    }
}
