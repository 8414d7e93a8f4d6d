/*
 * Records a change of selected draw operation. Both selections are stored as paths from
 * DrawOrderManager and resolved again through FindByPath on each Undo or Redo, so the lookup uses
 * the current draw order rather than a stored object.
 */
namespace IxlaNex
{
	public class SelectDrawOperationSubUndo : ISubUndo
	{
		private IQuarino m_app;
		private string m_oldPath;
		private string m_newPath;

		public SelectDrawOperationSubUndo(IQuarino app, IDrawOperation oldSelection, IDrawOperation newSelection)
		{
			m_app = app;
			m_oldPath = m_app.QuarinoDocument.DrawOrderManager.PathOf(oldSelection);
			m_newPath = m_app.QuarinoDocument.DrawOrderManager.PathOf(newSelection);
		}

		public void Undo()
		{
			m_app.DrawOrderControl.SelectedDrawOperation = m_app.QuarinoDocument.DrawOrderManager.FindByPath(m_oldPath);
		}

		public void Redo()
		{
			m_app.DrawOrderControl.SelectedDrawOperation = m_app.QuarinoDocument.DrawOrderManager.FindByPath(m_newPath);
		}
	}
}
