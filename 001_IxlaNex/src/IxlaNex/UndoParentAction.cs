/*
 * Undoes and redoes a change to one named figure's connections in the document's parent graph,
 * with up to three optional key-frame sub-steps. Redo deletes the recorded connections, adds the
 * created one and then redoes the sub-steps. Undo deletes the created connection, re-adds the
 * deleted ones and undoes the sub-steps, with the camera step first. Both finish by ending the
 * temporary key on the figure's matrix frame manager and refreshing the selected figure.
 * Description joins Action with the quoted Name.
 */
using System;
using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// 親子情報の undo
	/// </summary>
	public class UndoParentAction : UndoHandling.IUndoAction, ISubUndo
	{
		IStickman m_app;
		/// <summary>
		/// Null when the action created no connection. Both Redo and Undo skip it in that case.
		/// </summary>
		ParentConnection m_createdConnection = null;
		string m_name;
		string m_action;
		/// <summary>
		/// Connections the action removed. Undo rebuilds each one from its Parent, Container and
		/// StartTime.
		/// </summary>
		ArrayList m_deletedConnections = new ArrayList();
        /// <summary>
        /// Each of these three sub-steps is optional. Null means the step was not part of the
        /// action.
        /// </summary>
        AddKeyFrameSubUndo m_addPrevKeyFrame = null;
        AddKeyFrameSubUndo m_addNowKeyFrame = null;
        ChangeCameraSubUndo m_moveNowKeyFrame = null;

		public AddKeyFrameSubUndo AddPrevKeyFrame
		{
			get { return m_addPrevKeyFrame; }
			set { m_addPrevKeyFrame = value; }
		}

		public AddKeyFrameSubUndo AddNowKeyFrame
		{
			get { return m_addNowKeyFrame; }
			set { m_addNowKeyFrame = value; }
		}

		public ChangeCameraSubUndo MoveNowKeyFrame
		{
			get { return m_moveNowKeyFrame; }
			set { m_moveNowKeyFrame = value; }
		}
		
		public string Action
		{
			get { return m_action; }
			set { m_action = value; }
		}

		public ParentConnection CreatedConnection
		{
			get { return m_createdConnection; }
			set { m_createdConnection = value; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public ArrayList DeletedConnections
		{
			get { return m_deletedConnections; }
		}

		public UndoParentAction( IStickman app )
		{
			m_app = app;
		}

		public UndoHandling.IUndoAction Clone()
		{
			return null;
		}

		public string Description
		{
			get { return m_action + " '" + m_name + "'"; }
			set {}
		}

		public void Redo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			foreach ( ParentConnection con in m_deletedConnections )
			{
				doc.ParentGraph.DeleteConnection( m_name, con );
			}

			if ( m_createdConnection != null )
			{
				// The connection is rebuilt from its parent, container and start time instead of
				// adding the stored object back.
				doc.ParentGraph.AddConnection( m_name, m_createdConnection.Parent, m_createdConnection.Container,	m_createdConnection.StartTime );
			}

			if ( m_addPrevKeyFrame != null )
			{
				m_addPrevKeyFrame.Redo();
			}
			if ( m_addNowKeyFrame != null )
			{
				m_addNowKeyFrame.Redo();
			}
			if ( m_moveNowKeyFrame != null )
			{
				m_moveNowKeyFrame.Redo();
			}

			// The cast throws InvalidCastException if the manager found is of another type. The
			// null check covers only a lookup that returns null.
			MatrixFrameManager manager = (MatrixFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_name,true);
			if (manager != null)
			{
				manager.EndTempKey();
			}
				
			m_app.RefreshSelectedFigure();
		}

		public bool Repeatable
		{
			get { return false; }
		}

		public void Undo()
		{
			StickmanDocument doc = m_app.StickmanDocument;

			if ( m_createdConnection != null )
			{
				doc.ParentGraph.DeleteConnection( m_name, m_createdConnection );
			}

			foreach ( ParentConnection con in m_deletedConnections )
			{
				doc.ParentGraph.AddConnection( m_name, con.Parent, con.Container, con.StartTime );
			}

			// The camera sub-step is undone before the two key additions, while in Redo it runs
			// last.
			if ( m_moveNowKeyFrame != null )
			{
				m_moveNowKeyFrame.Undo();
			}
			if ( null != m_addPrevKeyFrame )
			{
				m_addPrevKeyFrame.Undo();
			}
			if ( null != m_addNowKeyFrame )
			{
				m_addNowKeyFrame.Undo();
			}

			MatrixFrameManager manager = (MatrixFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_name, true);
			if (manager != null)
			{
				manager.EndTempKey();
			}
				
			m_app.RefreshSelectedFigure();
		}
	}
}
