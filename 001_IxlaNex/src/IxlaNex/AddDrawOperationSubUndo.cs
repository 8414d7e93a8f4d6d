/*
 * Records the addition of a draw operation to the document's draw order so that it can be reversed
 * and reapplied. The constructor stores the operation's position as a parent path plus an index,
 * the name of its tag variable, and a copy of the operation. Undo removes whatever sits at that
 * index under that parent. Redo inserts a fresh copy there, with its tag looked up again by name
 * in the current calculator. Each call fetches the document and the parent afresh instead of
 * holding references to them.
 */
namespace IxlaNex
{
    public class AddDrawOperationSubUndo : ISubUndo
    {
        private string m_parentPath;
        private int m_operationIndex;
        private string m_opName;
        private IDrawOperation m_op;
        private IBaseApp m_app;
        private bool m_refreshDrawOrder = false;

        public AddDrawOperationSubUndo(IBaseApp app, QuarinoDocument doc, IDrawOperation op, bool refreshDrawOrder)
        {
            m_app = app;
            DrawOperationCollection p = doc.DrawOrderManager.GetParent(op);
            // An empty path stands for the draw-order root itself, and Undo and Redo test for it
            // before calling FindByPath.
            if (p == doc.DrawOrderManager)
            {
                m_parentPath = "";
            }
            else
            {
                m_parentPath = doc.DrawOrderManager.PathOf(p);
            }
            m_operationIndex = p.IndexOf(op);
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
            // Removal is by position, so this relies on the operation still sitting at the index
            // it had when it was recorded.
            parent.RemoveChild(parent.ByIndex(m_operationIndex));
            if (m_app is IQuarino && m_refreshDrawOrder)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                quarinoApp.DrawOrderControl.RefreshData(true);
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
            IVariable tag = doc.Calculator[m_opName];
            IDrawOperation op = m_op.Copy(doc.Calculator);
            op.Tag = tag;
            parent.Insert(m_operationIndex, op);
            if (m_app is IQuarino && m_refreshDrawOrder)
            {
                IQuarino quarinoApp = (IQuarino)m_app;
                quarinoApp.DrawOrderControl.RefreshData(true);
            }
        }
    }
}
