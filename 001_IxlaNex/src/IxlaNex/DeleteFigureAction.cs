/*
 * Removes a figure and everything tied to it from the document, saving each piece in an
 * UndoDeleteStickmanAction. Saved pieces are the list item, its own parent connections, the
 * connections that name it as parent, its draw-order position and related move operations, and its
 * matrix, control-point, switch and drawing frame managers. Each piece is read before it is
 * removed. The figure list is then refreshed. The undo step is pushed only when addUndoAction is
 * true.
 */
using System.Collections;
using System.Windows.Forms;
using static IxlaNex.DrawOrderGraph;
using static IxlaNex.Language;

namespace IxlaNex
{
	
	public class DeleteFigureAction
	{
		public static void DeleteSelectedFigure(IStickman app)
		{
			string name = app.SelectedFigure;
			if(name != null)
			{
				DeleteFigure(app, name, true);
			}
		}
		
		public static void DeleteFigure(IStickman app, string name, bool addUndoAction)
		{
			StickmanDocument doc = app.StickmanDocument;
			
			// SAVE FOR UNDO
			SelectedFigureView prevSelectedFigureView = new SelectedFigureView(app);
			
			// DELETE
			StickmanListItem item = doc.GetStickmanListItem(name);
			doc.RemoveFigure(name);
			
			// SAVE FOR REDO OPERATION
			SelectedFigureView selectedFigureView = new SelectedFigureView(app);
			UndoDeleteStickmanAction undoAction = new UndoDeleteStickmanAction(app, prevSelectedFigureView, selectedFigureView);
			undoAction.Item = item;			
			
			// DELETE PARENT GRAPH
			ParentGraphNode parentGraphNode = (ParentGraphNode)doc.ParentGraph.Nodes[name];
			// The figure's own connections are cloned. Every node's connections are then scanned
			// for ones naming this figure as parent, and each match is recorded with the child,
			// container and start time.
			if(parentGraphNode != null)
			{
				undoAction.ParentConnections = (ArrayList)parentGraphNode.Connections.Clone();
				foreach(DictionaryEntry k in doc.ParentGraph.Nodes)
				{
					string childName = (string)k.Key;
					ParentGraphNode node = (ParentGraphNode)k.Value;
					foreach(ParentConnection c in node.Connections)
					{
						if(c.Parent == name)
						{
							UndoDeleteStickmanAction.ChildConnectionDelete childConnectionDelete = new UndoDeleteStickmanAction.ChildConnectionDelete();
							childConnectionDelete.Child = childName;
							childConnectionDelete.Parent = name;
							childConnectionDelete.Container = c.Container;
							childConnectionDelete.Time = c.StartTime;
													
							undoAction.ChildConnections.Add(childConnectionDelete);
						}
					}
				}
			}
								
			// The walk starts after First, so First itself is never matched. The item that is this
			// figure's base entry, and its predecessor, are saved for undo.
			for(DrawOrderGraph.DrawItem item2 = doc.DrawOrderGraph.Base.First.Next; 
			    item2 != null; 
			    item2 = item2.Next)
			{
				// Save info for undo action
				if(object.ReferenceEquals(doc.DrawOrderGraph.Base.Items[name], item2))
				{
					undoAction.DrawOrderPrevious = item2.Previous;
					undoAction.DrawOrderItem = item2;
				}
			}
			
			ArrayList moveOps = new ArrayList();
			
			foreach(MoveOperation op in doc.DrawOrderGraph.MoveOperations)
			{
				// An operation is kept when the figure is its item or its relation, or when the
				// relation is a path below the figure. For example, "arm\\hand" matches the figure
				// "arm".
				if(op.Item == name 
				   || op.Relation == name 
				   || op.Relation.StartsWith(name + "\\"))
				{
					moveOps.Add(op);
				}
			}
			undoAction.DrawOrderOperations = moveOps;
				
			// REMOVE DRAW ORDER GRAPH
			doc.DrawOrderGraph.RemoveStickman(name);
			doc.ParentGraph.RemoveStickman(name);
			undoAction.MatrixFrameManager = (MatrixFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.MATRIX, name, true);
			doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.MATRIX, name);
			
			// The control-point, switch and drawing managers belonging to the figure are found by
			// name. Each is stored under its path before it is removed.
			string[] cpManagers = doc.GetFrameManagers(STICKMAN_TOOL_TYPE.CONTROL_POINTS, name);
			
			foreach(string path in cpManagers)
			{
				ControlPointFrameManager frame = (ControlPointFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, path, true);
				undoAction.AddControlFrameManagerDeleted(path, frame);
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.CONTROL_POINTS, path);
			}
			
			string[] swManagers = doc.GetFrameManagers(STICKMAN_TOOL_TYPE.SWITCH, name);
			
			foreach(string path in swManagers)
			{
				undoAction.AddSwitchFrameManagerDeleted(path, (SwitchFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.SWITCH, path, true));
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.SWITCH, path);
			}
			
			string[] canvasManagers = doc.GetFrameManagers(STICKMAN_TOOL_TYPE.DRAWING, name);
			
			foreach(string path in canvasManagers)
			{
				undoAction.AddCanvasFrameManagerDeleted(path, (CanvasFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, path, true));
				doc.RemoveFrameManager(STICKMAN_TOOL_TYPE.DRAWING, path);
			}
								
			StickmanToolbar toolbar = app.StickmanToolbar;

			ListBox figuresListBox = app.FiguresListControl.StickmansListBox;
			figuresListBox.Items.Remove(name);
			app.RefreshFigures();
			
			doc = null;
			System.GC.Collect();
			
			if(addUndoAction)
			{
				// ADD REDO ACTION
				app.UndoManager.AddUndo(undoAction);
			}
		}
	}
}
