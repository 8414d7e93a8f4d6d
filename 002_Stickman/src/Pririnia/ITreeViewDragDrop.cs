/*
 * Lets a tree view ask whether a node may be dragged or dropped at a new parent and index, then
 * perform the drop.
 */
namespace Pririnia
{
	public interface ITreeViewDragDrop
	{
		bool CanDoDrop(TreeView tree, TreeView.Node oldParent, TreeView.Node newParent, TreeView.Node node, int newIndex);
		void DoDrop(TreeView tree, TreeView.Node oldParent, TreeView.Node newParent, TreeView.Node node, int newIndex);
		bool CanStartDrag(TreeView tree, TreeView.Node node);
	}
}
