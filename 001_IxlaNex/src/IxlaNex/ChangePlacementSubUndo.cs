/*
 * Reverses and reapplies a change to the document's placement by copying the stored old or new
 * matrix into the current document's Placement and then refreshing the graphics.
 */
namespace IxlaNex
{
    public class ChangePlacementSubUndo : ISubUndo
    {
        private MatrixElement m_oldPlacement;
        private MatrixElement m_newPlacement;
        private IBaseApp m_app;

        public ChangePlacementSubUndo(IBaseApp app, MatrixElement oldPlacement, MatrixElement newPlacement)
        {
            m_app = app;
            // Neither matrix is copied, so both must stay unchanged while this record can still be
            // undone or redone.
            m_oldPlacement = oldPlacement;
            m_newPlacement = newPlacement;
        }

        public void Undo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            doc.Placement.CopyFrom(m_oldPlacement);
            m_app.RefreshGraphics();
        }

        public void Redo()
        {
            QuarinoDocument doc = m_app.QuarinoDocument;
            doc.Placement.CopyFrom(m_newPlacement);
            m_app.RefreshGraphics();
        }
    }
}
