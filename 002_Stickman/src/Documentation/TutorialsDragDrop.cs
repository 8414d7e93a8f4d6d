/*
 * Connects a tree view's drag-and-drop callbacks to the tutorial hierarchy of a documentation
 * document. Drags and drops are always allowed; on a drop, each tree node's Tag is cast to a
 * tutorial node, the document moves it, and DidDragDrop then reports the moved tutorial.
 */
using System;
using Pririnia;
namespace Documentation
{
	public class TutorialsDragDrop : ITreeViewDragDrop
	{
		public TutorialsDragDrop(DocumentationDocument document)
		{
			m_document = document;
		}

		public bool CanDoDrop(TreeView tree, TreeView.Node oldParent, 
			TreeView.Node newParent, TreeView.Node node, int newIndex)
		{
			return true;
		}

		public void DoDrop(TreeView tree, TreeView.Node oldParent, 
			TreeView.Node newParent, TreeView.Node node, int newIndex)
		{
			// A null tree parent marks a top-level node, so the document's root tutorial node
			// stands in; a Tag that is not a tutorial node makes the cast throw.
			DocumentationDocument.TutorialNode oldParentTutorialNode = m_document.RootNode;
			if (oldParent != null)
				oldParentTutorialNode = ((DocumentationDocument.TutorialNode)oldParent.Tag);

			DocumentationDocument.TutorialNode newParentTutorialNode = m_document.RootNode;
			if (newParent != null)
				newParentTutorialNode = ((DocumentationDocument.TutorialNode)newParent.Tag);

			DocumentationDocument.TutorialNode theTutorialNode = (DocumentationDocument.TutorialNode)node.Tag;
			// The document is updated before the event is raised, so handlers see the tutorial
			// already in its new place.
			m_document.Move(theTutorialNode, oldParentTutorialNode, newParentTutorialNode, newIndex);
			if (DidDragDrop != null) 
				DidDragDrop(this, new TutorialsDragDropEventArgs(theTutorialNode));
		}

		public bool CanStartDrag(TreeView tree, TreeView.Node node)
		{
			return true;
		}

		/// <summary>The delegate signature of DidDragDrop events</summary>
		public delegate void TutorialsDragDropEventHandler(object sender, TutorialsDragDropEventArgs e);
		 
		/// <summary>Fired when the Tutorial has been moved within the TreeView</summary>
		public event TutorialsDragDropEventHandler DidDragDrop;

		public class TutorialsDragDropEventArgs : EventArgs
		{
			/// <summary>
			/// Returns the Node involved in the TutorialsDragDrop event
			/// </summary>
			public DocumentationDocument.TutorialNode Node
			{
				get {return m_node;}
			}

			public TutorialsDragDropEventArgs(DocumentationDocument.TutorialNode node)
			{
				m_node = node;
			}

			private DocumentationDocument.TutorialNode m_node;
		}

		private DocumentationDocument m_document;
	}

}
