using System;
using Quarino;
using System.Collections;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Action for undo after adding draw move operation.
	/// </summary>
	public class UndoAddDrawMoveOperationAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// Added move operation.
		/// </summary>
		private DrawOrderGraph.MoveOperation m_addedMoveOperation;

		/// <summary>
		/// List of removed move operations.
		/// </summary>
		private ArrayList m_removedMoveOperations = new ArrayList();

		/// <summary>
		/// Move type.
		/// </summary>
		private string m_moveType;

		/// <summary>
		/// Item name.
		/// </summary>
		private string m_item;

		/// <summary>
		/// Relation stickman name.
		/// </summary>
		private string m_relation;

		/// <summary>
		/// Stickman document interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Move type.
		/// </summary>
		public string MoveType
		{
			get
			{
				return m_moveType;
			}
			set
			{
				m_moveType = value;
			}
		}

		/// <summary>
		/// Relation stickman name.
		/// </summary>
		public string Relation
		{
			get
			{
				return m_relation;
			}
			set
			{
				m_relation = value;
			}
		}

		/// <summary>
		/// Item name.
		/// </summary>
		public string Item
		{
			get
			{
				return m_item;
			}
			set
			{
				m_item = value;
			}
		}

		/// <summary>
		/// Added move operation.
		/// </summary>
		public DrawOrderGraph.MoveOperation AddedMoveOperation
		{
			get
			{
				return m_addedMoveOperation;
			}
			set
			{
				m_addedMoveOperation = value;
			}
		}

		/// <summary>
		/// List of removed move operations.
		/// </summary>
		public ArrayList RemoveMoveOperations
		{
			get
			{
				return m_removedMoveOperations;
			}
		}


		/// <summary>
		/// Clone method.
		/// </summary>
		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get
			{
				return Language.Quarino.MOVE + " '" + m_item + "' " + m_moveType + " '" + m_relation + "'";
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
			StickmanDocument doc = m_app.StickmanDocument;

			// Add move operation
			if (m_addedMoveOperation != null)
			{
				doc.DrawOrderGraph.AddOperation(m_addedMoveOperation);
			}
			foreach (DrawOrderGraph.MoveOperation moveOperation in m_removedMoveOperations)
			{
				// The operations replaced by the added one are removed again on redo.
				doc.DrawOrderGraph.MoveOperations.Remove(moveOperation);
			}

			m_app.RefreshDrawOperation();
			m_app.RefreshSelectedKeyFrames();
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

		/// <summary>
		/// Undo.
		/// </summary>
		public void Undo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			// Remove move operation
			foreach (DrawOrderGraph.MoveOperation moveOperation in m_removedMoveOperations)
			{
				// Undo reverses redo: the removed operations are put back first, then the added
				// one is taken out.
				doc.DrawOrderGraph.MoveOperations.Add(moveOperation);
			}
			if (m_addedMoveOperation != null)
			{
				// Removal relies on reference equality, so the same instance that redo added must
				// still be in the list.
				doc.DrawOrderGraph.MoveOperations.Remove(m_addedMoveOperation);
			}

			m_app.RefreshDrawOperation();
			m_app.RefreshSelectedKeyFrames();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoAddDrawMoveOperationAction"/>
		/// class using the specified document.
		/// </summary>
		public UndoAddDrawMoveOperationAction(IStickman app)
		{
			m_app = app;
		}
	}
}
