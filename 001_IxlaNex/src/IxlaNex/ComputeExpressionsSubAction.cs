/*
 * Runs a stored list of expressions through a document's calculator when DoAction is called. For
 * an IStickman app, the figure selected at construction picks the document, and nothing runs if no
 * figure was selected then. Other apps use their own QuarinoDocument.
 */
namespace IxlaNex
{
	using System.Collections;

	public class ComputeExpressionsSubAction : ISubAction
	{
		public ComputeExpressionsSubAction( IBaseApp app, IList expressions )
		{
			m_app = app;
			if( m_app is IStickman ) 
			{
				m_figure = ( (IStickman)app ).SelectedFigure;
			}
			m_expressions = expressions;
		}

		public void DoAction()
		{
			if( m_app is IStickman ) 
			{
				if( m_figure != null )
				{
					IStickman app = (IStickman)m_app;
					QuarinoDocument doc = app.StickmanDocument.GetFigure( m_figure );
					doc.Calculator.ComputeExpressions( m_expressions );
				}
			}
			else
			{
				m_app.QuarinoDocument.Calculator.ComputeExpressions( m_expressions );
			}
		}

		private IBaseApp m_app;
		private string m_figure;
		private IList m_expressions;
	}
}
