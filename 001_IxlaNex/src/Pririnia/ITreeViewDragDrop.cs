using System;

namespace Pririnia
{
	public interface ITreeViewDragDrop
	{
		/// <summary>
		/// Called before DoDrop; returning false rejects the drop. newIndex is the position among
		/// newParent's children.
		/// </summary>
		bool CanDoDrop(
			TreeView tree,						// The tree view
			TreeView.Node oldParent,	// The parent node removed
			TreeView.Node newParent,	// The parent node where we drop
			TreeView.Node node,				// The dragged node
			int newIndex							// The new Index
			);

		/// <summary>
		/// Called only after CanDoDrop has returned true for the same arguments.
		/// </summary>
		void DoDrop(
			TreeView tree,						// The tree view
			TreeView.Node oldParent,	// The parent node removed
			TreeView.Node newParent,	// The parent node where we drop
			TreeView.Node node,				// The dragged node
			int newIndex							// The new Index
			);			

		bool CanStartDrag(
			TreeView tree,						// The tree view
			TreeView.Node node				// The dragged node
			);			
	}
}
