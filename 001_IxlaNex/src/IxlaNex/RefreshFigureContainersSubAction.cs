/*
 * Sub action that re-registers a figure in the draw order and parent graphs with its current
 * QuarinoDocument, removing the old entries first; a figure no longer in the document is skipped.
 */
namespace IxlaNex
{
    // remove it and
    // insert it with the new content
    public class RefreshFigureContainersSubAction : ISubAction
    {
		private IStickman m_app;
		private string m_figure;

        public RefreshFigureContainersSubAction(IStickman app, string figure)
        {
			m_app = app;
            m_figure = figure;
        }
		
		public void DoAction()
		{
			QuarinoDocument doc = m_app.StickmanDocument.GetFigure(m_figure);
			
			if (doc == null)
				return;
			
            m_app.StickmanDocument.DrawOrderGraph.RemoveStickman(m_figure);
            m_app.StickmanDocument.ParentGraph.RemoveStickman(m_figure);
				
			m_app.StickmanDocument.DrawOrderGraph.AddStickman(m_figure, doc);
			m_app.StickmanDocument.ParentGraph.AddStickman(m_figure, doc);
		}
    }
}
