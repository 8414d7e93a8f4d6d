using System;

namespace IxlaNex
{
	/// <summary>
	/// Provides undo method for action that changes parent connection start time.
	/// </summary>
	public class ChangeParentConnectionSubUndo : ISubUndo
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Node name.
		/// </summary>
		private string m_nodeName;

		/// <summary>
		/// Index of the connection in its connection collection.
		/// </summary>
		private int m_connectionIndex;

		/// <summary>
		/// Old start time.
		/// </summary>
		private int m_oldStartTime;

		/// <summary>
		/// New start time.
		/// </summary>
		private int m_newStartTime;

		/// <summary>
		/// Undoes.
		/// </summary>
		public void Undo()
		{
			// Get connection
			ParentConnection connection = (ParentConnection)m_app.StickmanDocument
				.ParentGraph.GetNode(m_nodeName).Connections[m_connectionIndex];
			// Looked up by node name and index each time, so the connection list order must match
			// the order at recording time.
			connection.StartTime = m_oldStartTime;
		}
		
		/// <summary>
		/// Redoes.
		/// </summary>
		public void Redo()
		{
			// Get connection
			ParentConnection connection = (ParentConnection)m_app.StickmanDocument
				.ParentGraph.GetNode(m_nodeName).Connections[m_connectionIndex];
			connection.StartTime = m_newStartTime;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeParentConnectionSubUndo"/>
		/// class using the specified Stickman application interface, node name, 
		/// index of the connection in its collection, old start time and new start time.
		/// </summary>
		public ChangeParentConnectionSubUndo(IStickman app, string nodeName, 
			int connectionIndex, int oldStartTime, int newStartTime)
		{
			// Keeping a name and an index instead of a reference lets this step still work after
			// the connection object has been replaced.
			m_app = app;
			m_nodeName = nodeName;
			m_connectionIndex = connectionIndex;
			m_oldStartTime = oldStartTime;
			m_newStartTime = newStartTime;
		}
	}
}
