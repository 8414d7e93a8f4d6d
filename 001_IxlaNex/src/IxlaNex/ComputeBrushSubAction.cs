/*
 * Recomputes brushes through a document's reference manager, then redraws. The figure name is
 * captured when the sub-action is built, so a later run works on that figure even if the selection
 * has changed. With no captured figure, or an app that is not IStickman, the app's own
 * QuarinoDocument is used instead.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for ComputeBrush.
    /// </summary>
    public class ComputeBrushSubAction : ISubAction
    {
        public ComputeBrushSubAction(IBaseApp app)
        {
            m_app = app;
            if(m_app is IStickman)
            {
                m_figure = ((IStickman)m_app).SelectedFigure;
            }
        }
        private IBaseApp m_app;
        private string m_figure;
        public void DoAction()
        {
            if(m_app is IStickman && m_figure != null)
            {
                IStickman app = (IStickman)m_app;
                QuarinoDocument figure = app.StickmanDocument.GetFigure(m_figure);
                figure.ReferenceManager.ComputeBrush();
            }
            else
            {
                QuarinoDocument doc = m_app.QuarinoDocument;
                doc.ReferenceManager.ComputeBrush();
            }
            
            // The redraw happens on both branches, after the brush is recomputed.
            m_app.RefreshGraphics();
        }
    }
}
