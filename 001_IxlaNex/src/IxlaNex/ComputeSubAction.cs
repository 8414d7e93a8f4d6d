/*
 * Runs Compute either on the figure selected when the sub-action was built or, for apps that are
 * not IStickman, on the app's main document.
 */
namespace IxlaNex
{
    /// <summary>
    /// Summary description for ComputeSubAction.
    /// </summary>
    public class ComputeSubAction : ISubAction
    {
        public ComputeSubAction(IBaseApp app)
        {
            m_app = app;

            if(m_app is IStickman)
            {
                m_figure = ((IStickman)app).SelectedFigure;    
            }
        }
        private IBaseApp m_app;
        private string m_figure;
        public void DoAction()
        {
            if(m_app is IStickman)
            {
                // An IStickman app with no selected figure computes nothing; unlike the brush
                // sub-action, it does not fall back to the app document.
                if(m_figure != null)
                {
                    IStickman app = (IStickman)m_app;
                    app.StickmanDocument.GetFigure(m_figure).Compute();
                }
            }
            else
            {
                m_app.QuarinoDocument.Compute();
            }
        }
    }
}
