using System.Collections;
using UndoHandling;

namespace IxlaNex
{
	/// <summary>
	/// Handles undo for deleting a stickman.
	/// </summary>
	public class UndoDeleteStickmanAction : IUndoAction, ISubUndo
	{
		/// <summary>
		/// Stickman application interface.
		/// </summary>
		private IStickman m_app;

		/// <summary>
		/// Draw operations.
		/// </summary>
		private ArrayList m_drawOperations = new ArrayList();

		/// <summary>
		/// Matrix frame manager.
		/// </summary>
		private MatrixFrameManager m_matrixFrameManager;

		/// <summary>
		/// Control point frame managers.
		/// </summary>
		private ArrayList m_controlManagers = new ArrayList();

		/// <summary>
		/// Switch frame managers.
		/// </summary>
		private ArrayList m_switchManagers = new ArrayList();

		/// <summary>
		/// Draw frame managers.
		/// </summary>
		private ArrayList m_canvasManagers = new ArrayList();

		/// <summary>
		/// Parent connections.
		/// </summary>
		private ArrayList m_parentConnections = new ArrayList();

		/// <summary>
		/// Child connections.
		/// </summary>
		private ArrayList m_childConnections = new ArrayList();

		/// <summary>
		/// Stickman list item.
		/// </summary>
		private StickmanListItem m_item;

		/// <summary>
		/// The last draw order item.
		/// </summary>
		private DrawOrderGraph.DrawItem m_drawOrderItem;

		/// <summary>
		/// The draw order item which is before the last draw order item.
		/// </summary>
		private DrawOrderGraph.DrawItem m_drawOrderPrevious;

		/// <summary>
		/// Draw order operations.
		/// </summary>
		private ArrayList m_drawOrderOperations = new ArrayList();

		/// <summary>
		/// Old selected figure view.
		/// </summary>
		private SelectedFigureView m_oldView;

		/// <summary>
		/// New selected figure view.
		/// </summary>
		private SelectedFigureView m_newView;
		

		/// <summary>
		/// Handles draw operation delete.
		/// </summary>
		private class DrawOperationDelete
		{
			/// <summary>
			/// Parent collection.
			/// </summary>
			private DrawOperationCollection m_parent;

			/// <summary>
			/// Operation.
			/// </summary>
			private IDrawOperation m_operation;

			/// <summary>
			/// Parent collection.
			/// </summary>
			public DrawOperationCollection Parent
			{
				get
				{
					return m_parent;
				}
				set
				{
					m_parent = value;
				}
			}

			/// <summary>
			/// Operation.
			/// </summary>
			public IDrawOperation Operation
			{
				get
				{
					return m_operation;
				}
				set
				{
					m_operation = value;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="DrawOperationDelete"/>
			/// class.
			/// </summary>
			public DrawOperationDelete(DrawOperationCollection parent, IDrawOperation operation)
			{
				m_parent = parent;
				m_operation = operation;
			}
		}

		/// <summary>
		/// Handles control frame manager deletion.
		/// </summary>
		private class ControlFrameManagerDelete
		{
			/// <summary>
			/// Key.
			/// </summary>
			private string m_key;

			/// <summary>
			/// Manager.
			/// </summary>
			private ControlPointFrameManager m_manager;

			/// <summary>
			/// Key.
			/// </summary>
			public string Key
			{
				get
				{
					return m_key;
				}
				set
				{
					m_key = value;
				}
			}

			/// <summary>
			/// Manager.
			/// </summary>
			public ControlPointFrameManager Manager
			{
				get
				{
					return m_manager;
				}
				set
				{
					m_manager = value;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="ControlFrameManagerDelete"/>
			/// class.
			/// </summary>
			public ControlFrameManagerDelete(string key, ControlPointFrameManager manager)
			{
				m_key = key;
				m_manager = manager;
			}
		}

		/// <summary>
		/// Handles switch frame manager deletion.
		/// </summary>
		private class SwitchFrameManagerDelete
		{
			/// <summary>
			/// Key.
			/// </summary>
			private string m_key;

			/// <summary>
			/// Manager.
			/// </summary>
			private SwitchFrameManager m_manager;

			/// <summary>
			/// Key.
			/// </summary>
			public string Key
			{
				get
				{
					return m_key;
				}
				set
				{
					m_key = value;
				}
			}

			/// <summary>
			/// Manager.
			/// </summary>
			public SwitchFrameManager Manager
			{
				get
				{
					return m_manager;
				}
				set
				{
					m_manager = value;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="SwitchFrameManagerDelete"/>
			/// class.
			/// </summary>
			public SwitchFrameManagerDelete(string key, SwitchFrameManager manager)
			{
				m_key = key;
				m_manager = manager;
			}
		}

		/// <summary>
		/// Handles canvas frame manager deletion.
		/// </summary>
		private class CanvasFrameManagerDelete
		{
			/// <summary>
			/// Key.
			/// </summary>
			private string m_key;

			/// <summary>
			/// Manager.
			/// </summary>
			private CanvasFrameManager m_manager;

			/// <summary>
			/// Key.
			/// </summary>
			public string Key
			{
				get
				{
					return m_key;
				}
				set
				{
					m_key = value;
				}
			}

			/// <summary>
			/// Manager.
			/// </summary>
			public CanvasFrameManager Manager
			{
				get
				{
					return m_manager;
				}
				set
				{
					m_manager = value;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="CanvasFrameManagerDelete"/>
			/// class.
			/// </summary>
			public CanvasFrameManagerDelete(string key, CanvasFrameManager manager)
			{
				m_key = key;
				m_manager = manager;
			}
		}


		/// <summary>
		/// Keeps track of child connections.
		/// </summary>
		public class ChildConnectionDelete
		{
			/// <summary>
			/// Parent name.
			/// </summary>
			private string m_parent;

			/// <summary>
			/// Container.
			/// </summary>
			private string m_container;

			/// <summary>
			/// Time.
			/// </summary>
			private int m_time;

			/// <summary>
			/// Child.
			/// </summary>
			private string m_child;

			/// <summary>
			/// Parent.
			/// </summary>
			public string Parent
			{
				get
				{
					return m_parent;
				}
				set
				{
					m_parent = value;
				}
			}

			/// <summary>
			/// Container.
			/// </summary>
			public string Container
			{
				get
				{
					return m_container;
				}
				set
				{
					m_container = value;
				}
			}

			/// <summary>
			/// Time.
			/// </summary>
			public int Time
			{
				get
				{
					return m_time;
				}
				set
				{
					m_time = value;
				}
			}
			
			/// <summary>
			/// Child.
			/// </summary>
			public string Child
			{
				get
				{
					return m_child;
				}
				set
				{
					m_child = value;
				}
			}
		}


		/// <summary>
		/// Adds draw operation to be deleted.
		/// </summary>
		public void AddOperationDeleted(DrawOperationCollection parent, IDrawOperation operation)
		{
			// The owning collection is kept with each operation so it can be taken out of and put
			// back into the same collection.
			m_drawOperations.Add(new DrawOperationDelete(parent, operation));
		}

		/// <summary>
		/// Adds control point frame manager to be deleted.
		/// </summary>
		public void AddControlFrameManagerDeleted(
			string key, ControlPointFrameManager manager)
		{
			m_controlManagers.Add(new ControlFrameManagerDelete(key, manager));
		}

		/// <summary>
		/// Adds switch frame manager to be deleted.
		/// </summary>
		public void AddSwitchFrameManagerDeleted(
			string key, SwitchFrameManager manager)
		{
			m_switchManagers.Add(new SwitchFrameManagerDelete(key, manager));
		}

		/// <summary>
		/// Adds canvas frame manager to be deleted.
		/// </summary>
		public void AddCanvasFrameManagerDeleted(
			string key, CanvasFrameManager manager)
		{
			m_canvasManagers.Add(new CanvasFrameManagerDelete(key, manager));
		}

		/// <summary>
		/// The draw order item which is before the last draw order item.
		/// </summary>
		public DrawOrderGraph.DrawItem DrawOrderPrevious
		{
			get
			{
				return m_drawOrderPrevious;
			}
			set
			{
				m_drawOrderPrevious = value;
			}
		}

		/// <summary>
		/// The last draw order item.
		/// </summary>
		public DrawOrderGraph.DrawItem DrawOrderItem
		{
			get
			{
				return m_drawOrderItem;
			}
			set
			{
				m_drawOrderItem = value;
			}
		}

		/// <summary>
		/// Draw order operations.
		/// </summary>
		public ArrayList DrawOrderOperations
		{
			get
			{
				return m_drawOrderOperations;
			}
			set
			{
				m_drawOrderOperations = value;
			}
		}

		/// <summary>
		/// Matrix frame manager.
		/// </summary>
		public MatrixFrameManager MatrixFrameManager
		{
			get
			{
				return m_matrixFrameManager;
			}
			set
			{
				m_matrixFrameManager = value;
			}
		}

		/// <summary>
		/// Parent connections.
		/// </summary>
		public ArrayList ParentConnections
		{
			get
			{
				return m_parentConnections;
			}
			set
			{
				m_parentConnections = value;
			}
		}

		/// <summary>
		/// Child connections.
		/// </summary>
		public ArrayList ChildConnections
		{
			get
			{
				return m_childConnections;
			}
			set
			{
				m_childConnections = value;
			}
		}

		/// <summary>
		/// Stickman list item.
		/// </summary>
		public StickmanListItem Item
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
				// m_item must be set before the description is read, because Name is read with no
				// null check.
				return Language.Common.DELETE + " '" + m_item.Name + "'";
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

			// Remove drawing
			foreach (DrawOperationDelete drawOperation in m_drawOperations)
			{
				// Drawing is taken out first, before the figure and its managers are removed.
				drawOperation.Parent.RemoveChild(drawOperation.Operation);
			}

			// Remove matrix frame manager
			if (m_matrixFrameManager != null)
			{
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.MATRIX, m_item.Name);
			}

			// Remove figure
			doc.RemoveFigure(m_item.Name);
			doc.ParentGraph.RemoveStickman(m_item.Name);
			// The figure leaves the document, parent graph and draw order graph by name, which
			// reverses what undo puts back.
			doc.DrawOrderGraph.RemoveStickman(m_item.Name);

			// Remove frame managers
			foreach (ControlFrameManagerDelete controlManager in m_controlManagers)
			{
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, controlManager.Key);
			}
			foreach (SwitchFrameManagerDelete switchManager in m_switchManagers)
			{
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.SWITCH, switchManager.Key);
			}
			foreach (CanvasFrameManagerDelete canvasManager in m_canvasManagers)
			{
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.DRAWING, canvasManager.Key);
			}

			m_app.RefreshFigures();
			// Redo deletes the figure again, so the selection from after deletion (the new view)
			// is set back.
			m_newView.Restore();
			m_app.ToolModeToolbar.RefreshFigure();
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

			// Re-add figure
			doc.AddStickmanListItem(m_item);
			// The draw item goes back under the figure name and is then linked back into the list
			// after the stored previous item.
			doc.DrawOrderGraph.Base.Items.Add(m_item.Name, m_drawOrderItem);
			// If the previous item was last, there is no following item whose back link needs
			// fixing.
			if (m_drawOrderPrevious.Next != null)
			{
				// The order matters: the old next item is read from the previous item before that
				// item's Next is changed.
				m_drawOrderPrevious.Next.Previous = m_drawOrderItem;
			}
			// m_drawOrderPrevious must not be null, because its Next is read with no check.
			m_drawOrderItem.Next = m_drawOrderPrevious.Next;
			m_drawOrderPrevious.Next = m_drawOrderItem;
			m_drawOrderItem.Previous = m_drawOrderPrevious;
			foreach (DrawOrderGraph.MoveOperation moveOperation in m_drawOrderOperations)
			{
				// The move operations are added only after the item is linked again, so they can
				// find it in the graph.
				doc.DrawOrderGraph.AddOperation(moveOperation);
			}
			// Container membership is rebuilt from the figure document after the item and its
			// operations are back.
			doc.DrawOrderGraph.RefreshContainerBelongs(m_item.Name, m_item.Doc);

			// Re-create drawing
			foreach (DrawOperationDelete drawOperation in m_drawOperations)
			{
				drawOperation.Parent.AddChild(drawOperation.Operation);
			}

			// Re-add matrix frame manager
			if (m_matrixFrameManager != null)
			{
				doc.AddFrameManager(m_matrixFrameManager);
			}

			// Re-add figure to the parent graph
			doc.ParentGraph.AddStickman(m_item.Name, m_item.Doc);
			ArrayList parents = ((ParentGraphNode)doc.ParentGraph.Nodes[m_item.Name]).Connections;
			// The stored parent connections are added at the end of the new node's list in their
			// stored order.
			parents.AddRange(m_parentConnections);

			// Re-add children
			foreach (ChildConnectionDelete childConnection in m_childConnections)
			{
				// The child links of other figures to this one go back through AddConnection, with
				// the parent, container and start time they had.
				doc.ParentGraph.AddConnection(childConnection.Child, childConnection.Parent,
					childConnection.Container, childConnection.Time);
			}

			// Re-add frame managers
			foreach (ControlFrameManagerDelete controlManager in m_controlManagers)
			{
				// The frame managers are re-added last, after the figure and its graphs exist
				// again.
				doc.AddFrameManager(controlManager.Manager);
			}
			foreach (SwitchFrameManagerDelete switchManager in m_switchManagers)
			{
				doc.AddFrameManager(switchManager.Manager);
			}
			foreach (CanvasFrameManagerDelete canvasManager in m_canvasManagers)
			{
				doc.AddFrameManager(canvasManager.Manager);
			}
			
			m_app.RefreshFigures();
			// After restoring, the selection shown when the figure existed is set back.
			m_oldView.Restore();
			m_app.ToolModeToolbar.RefreshFigure();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoDeleteStickmanAction"/>
		/// class using the specified document, old view and new view.
		/// </summary>
		public UndoDeleteStickmanAction(IStickman app, SelectedFigureView oldView, 
			SelectedFigureView newView)
		{
			m_app = app;
			m_oldView = oldView;
			m_newView = newView;
		}
	}
}
