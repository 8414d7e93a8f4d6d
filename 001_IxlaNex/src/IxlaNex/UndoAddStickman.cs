using System.Drawing.Drawing2D;
using Quarino;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Handles undo for adding stickman.
	/// </summary>
	public class UndoAddStickman : IUndoAction, ISubUndo
	{
		
		/// <summary>
		/// Figure name.
		/// </summary>
		private string m_name;

		/// <summary>
		/// Figure filename.
		/// </summary>
		private string m_filename;

		/// <summary>
		/// Figure document.
		/// </summary>
		private QuarinoDocument m_doc;

		/// <summary>
		/// Old selected figure view.
		/// </summary>
		private SelectedFigureView m_oldView;

		/// <summary>
		/// New selected figure view.
		/// </summary>
		private SelectedFigureView m_newView;

		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;


		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get
			{
				return Language.Stickman.ADD_FIGURE + " '" + m_name + "'";
			}
			set
			{
			}
		}

		/// <summary>
		/// Redo.
		/// </summary>
		public void Redo()
		{
			// Add figure
			AddFigureAction.AddStickman(m_app, m_name, m_filename, m_doc);

			// Set view
			m_newView.Restore();
		}

		/// <summary>
		/// Undo.
		/// </summary>
		public void Undo()
		{
			// Delete figure
			DeleteFigureAction.DeleteFigure(m_app, m_name, false);

			// Set view
			m_oldView.Restore();
		}


		/// <summary>
		/// Clone method.
		/// </summary>
		public UndoHandling.IUndoAction Clone()
		{
			// Returning null means this step cannot be cloned.
			return null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoAddStickman"/>
		/// class using the specified Stickman application interface, figure name,
		/// figure filename, figure document, old selected figure view and new selected figure view.
		/// </summary>
		public UndoAddStickman(IStickman app, string name, string filename, 
			QuarinoDocument doc, SelectedFigureView oldView, SelectedFigureView newView)
		{
			m_app = app;
			m_name = name;
			m_filename = filename;
			m_doc = doc;
			m_oldView = oldView;
			m_newView = newView;
		}

		/// <summary>
		/// Repeatable flag.
		/// </summary>
		public bool Repeatable
		{
			get
			{
				return false;
			}
		}
	}
}
