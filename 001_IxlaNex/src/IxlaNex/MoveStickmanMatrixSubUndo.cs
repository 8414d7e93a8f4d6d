/*
 * Reverses and reapplies moving a figure's matrix at one frame. It copies the stored old or new
 * matrix into the matrix that the figure's matrix frame manager returns for that frame. Both
 * values are copied at construction, so later edits to the caller's matrices do not change this
 * record.
 */
namespace IxlaNex
{
    public class MoveStickmanMatrixSubUndo : ISubUndo
    {
        private IStickman m_app;
        private string m_figure;
        private MatrixElement m_oldValue;
        private MatrixElement m_newValue;
        private int m_frame;

        public MoveStickmanMatrixSubUndo(IStickman app, MatrixElement oldValue, MatrixElement newValue,
            string figure, int frame)
        {
            m_app = app;
            m_figure = figure;
            m_oldValue = (MatrixElement)oldValue.Copy();
            m_newValue = (MatrixElement)newValue.Copy();
            m_frame = frame;
        }

        public void Undo()
        {
            MatrixFrameManager manager = (MatrixFrameManager)m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_figure, true);
            manager.EndTempKey();
            MatrixElement matrx = manager.MatrixAt(m_frame);
            matrx.CopyFrom(m_oldValue);
        }

        public void Redo()
        {
            // Redo fetches the manager with false, and if none exists for the figure, it creates
            // one, starts a temporary key at the frame and adds it to the document before writing
            // the matrix.
            MatrixFrameManager manager = (MatrixFrameManager)m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_figure, false);
            if (manager == null)
            {
                manager = new MatrixFrameManager(m_figure);
                manager.StartTempKey(m_frame);
                m_app.StickmanDocument.AddFrameManager(manager);
            }
            MatrixElement matrx = manager.MatrixAt(m_frame);
            matrx.CopyFrom(m_newValue);
        }
    }
}
