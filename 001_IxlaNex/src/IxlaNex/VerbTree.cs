/*
 * Collapses a tree-view node into its parent and restores it again. Activate gives the parent the
 * label "parent\child", the child's images and the child's children. It saves the parent's former
 * state and a deep copy of its children in a VerbContainer held in the parent's Tag. Collapsing a
 * parent that is already collapsed chains a new container onto the old one through ParentTag, and
 * Deactivate undoes one link at a time. The static m_verbs set remembers collapsed nodes by
 * FullPath, so RebuildTree can replay them after Refresh replaces the nodes.
 */
namespace IxlaNex
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;


	public class VerbTree
	{
		/// <summary>
		/// Keyed by a node's FullPath at the moment it was activated; only the keys are read.
		/// Because it is static, every VerbTree instance shares it.
		/// </summary>
		private static Dictionary<string, bool> m_verbs = new Dictionary<string, bool>();

		#region VerbTree
		// see if the active model contains specified node
		public static TreeNode FindVerb( TreeNodeCollection nodes, string text, object tag )
		{
			// Depth-first, and the first match wins. A tag matches by reference or by the stored
			// tag's Equals, so a stored tag may be null only when the search tag is also null.
			foreach( TreeNode aNode in nodes )
			{
				if( aNode.Tag is VerbContainer )
				{
					object o = aNode.Tag;
					// Walks the chain from the newest collapse outward and tests each merged
					// child. The original parent is tested only at the outermost container, whose
					// ParentTag is not itself a container.
					while( o is VerbContainer )
					{
						VerbContainer aContainer = o as VerbContainer;

						if( aContainer.Child == text )
						{
							if( aContainer.ChildTag == tag || aContainer.ChildTag.Equals( tag ) )
							{
								return aNode;
							}
						}

						if( !( aContainer.ParentTag is VerbContainer ) && aContainer.Parent == text )
						{
							if( aContainer.ParentTag == tag || aContainer.ParentTag.Equals( tag ) )
							{
								return aNode;
							}
						}

						o = aContainer.ParentTag;
					}
				}

				if( aNode.Text.Equals( text ) )
				{
					if( aNode.Tag == tag || aNode.Tag.Equals( tag ) )
					{
						return aNode;
					}
				}

				TreeNode found = FindVerb( aNode.Nodes, text, tag );
				if( found != null )
				{
					return found;
				}
			}

			return null;
		}
		

		/// <summary>
		/// Collects tags from this node up to the root. A collapsed node gives each merged child's
		/// tag, newest first, and then the original parent's tag: for C2 (child tag tC, ParentTag
		/// C1) over C1 (child tag tB, ParentTag tA), the list starts tC, tB, tA.
		/// </summary>
		public static object[] GetTagsMeFirst( TreeNode node )
		{
			List<object> result = new List<object>();

			if( node.Tag is VerbContainer )
			{
				object tag = node.Tag;
				while( tag is VerbContainer )
				{
					VerbContainer aContainer = tag as VerbContainer;

					result.Add( aContainer.ChildTag );
					if( !( aContainer.ParentTag is VerbContainer ) )
					{
						result.Add( aContainer.ParentTag );
					}

					tag = aContainer.ParentTag;
				}
			}
			else
			{
				result.Add( node.Tag );
			}

			if( node.Parent != null )
			{
				result.AddRange( GetTagsMeFirst( node.Parent ) );
			}

			return result.ToArray();
		}

		/// <summary>
		/// Same walk over labels: a node shown as "a\b\c" yields "c", "b", "a" before the labels of
		/// its ancestors.
		/// </summary>
		public static string[] GetTextMeFirst( TreeNode node )
		{
			List<string> result = new List<string>();

			if( node.Tag is VerbContainer )
			{
				object tag = node.Tag;
				while( tag is VerbContainer )
				{
					VerbContainer aContainer = tag as VerbContainer;

					result.Add( aContainer.Child );
					if( !( aContainer.ParentTag is VerbContainer ) )
					{
						result.Add( aContainer.Parent );
					}

					tag = aContainer.ParentTag;
				}
			}
			else
			{
				result.Add( node.Text );
			}

			if( node.Parent != null )
			{
				result.AddRange( GetTextMeFirst( node.Parent ) );
			}

			return result.ToArray();
		}

		/// <summary>
		/// Moves the nodes rather than copying them. They go into an array first, so removing them
		/// does not alter newNodes while it is enumerated. Each is removed before being added,
		/// because a TreeNode sits in one collection at a time.
		/// </summary>
		public void Refresh( TreeNodeCollection newNodes, TreeNodeCollection existingNodes )
		{
			existingNodes.Clear();

			TreeNode[] movedNodes = new TreeNode[newNodes.Count];
			newNodes.CopyTo( movedNodes, 0 );

			foreach( TreeNode n in movedNodes ) 
			{
				n.Remove();
				existingNodes.Add( n );
			}

			RebuildTree( existingNodes );
		}

		/// <summary>
		/// Only the first recorded node at a level is activated, and its later siblings are
		/// skipped, because Activate clears and refills the parent collection that this loop is
		/// enumerating.
		/// </summary>
		public void RebuildTree( TreeNodeCollection newNodes )
		{
			foreach( TreeNode node in newNodes )
			{
				if( node != null )
				{
					if( m_verbs.ContainsKey( node.FullPath ) )
					{
						Activate( node );
						RebuildTree( node.Nodes );
						break;
					}
					else
					{
						RebuildTree( node.Nodes );
					}
				}
			}
		}

		private static TreeNode FindNode( string text, object tag, TreeNodeCollection nodes )
		{
			foreach( TreeNode node in nodes )
			{
				if( node.Text.Equals( text ) )
				{
					if( node.Tag == tag || node.Tag.Equals( tag ) )
					{
						return node;
					}
				}
			}
			return null;
		}

		public static TreeNode AddVerb( TreeNodeCollection nodes, string text, object tag )
		{
			TreeNode newNode = new TreeNode();
			newNode.Text = text;
			newNode.Tag = tag;
			nodes.Add( newNode );

			return newNode;
		}

		public static bool IsVerb( string text )
		{
			return true;
		}

		public static string GetVerbName( string text )
		{
			return text;
		}

		/// <summary>
		/// IsVerb accepts any text, so this is node.Parent. For a root node it is null, which makes
		/// Activate return early.
		/// </summary>
		public static TreeNode FindVerbParent( TreeNode node )
		{
			TreeNode found = node.Parent;
			while( found != null && !IsVerb( found.Text ) )
			{
				found = found.Parent;
			}

			return found;
		}

		/// <summary>
		/// On a collapsed node this yields the newest merged child's tag, not the container.
		/// </summary>
		public static object GetTag( TreeNode node )
		{
			if( node == null ) return null;

			if( IsActivated( node ) )
			{
				VerbContainer aContainer = node.Tag as VerbContainer;
				return aContainer.ChildTag;
			}

			return node.Tag;
		}

		public static void SetTag( TreeNode node, object tag )
		{
			if( IsActivated( node ) )
			{
				VerbContainer aContainer = node.Tag as VerbContainer;
				aContainer.ChildTag = tag;
			}
			else
			{
				node.Tag = tag;
			}
		}


		public static bool IsActivated( TreeNode node )
		{
			if( node.Tag is VerbContainer )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies structure, label, check state and image indexes. The Tag reference is shared, so
		/// a VerbContainer ends up in both trees. Other node properties are not copied.
		/// </summary>
		public static void CopyNodes( TreeNodeCollection nodes, TreeNodeCollection toNodes )
		{
			foreach( TreeNode fromNode in nodes )
			{
				TreeNode copyNode = new TreeNode();
				copyNode.Text = fromNode.Text;
				copyNode.Tag = fromNode.Tag;
				copyNode.Checked = fromNode.Checked;
				copyNode.ImageIndex = fromNode.ImageIndex;
				copyNode.SelectedImageIndex = fromNode.SelectedImageIndex;

				CopyNodes( fromNode.Nodes, copyNode.Nodes );

				toNodes.Add( copyNode );
			}
		}

		/// <summary>
		/// Checks only this level and stops at the first node whose Tag is the very object passed,
		/// by which point earlier nodes may already have been restored. A collapsed node stays
		/// collapsed only if text and tag name its newest merged child.
		/// </summary>
		public void PrepareSelect( TreeNodeCollection nodes, string text, object tag, TreeView view )
		{
			foreach( TreeNode node in nodes )
			{
				if( object.ReferenceEquals( node.Tag, tag ) )
				{
					return;
				}
			
				if( node.Tag is VerbContainer )
				{
					VerbContainer pContainer = node.Tag as VerbContainer;
					pContainer.DeactivateIfNotSelected( this, text, tag, node, view );
				}
			}
		}

		/// <summary>
		/// Saved state of one collapse: the original parent's label, tag, check state and images,
		/// and the same for the merged child. ParentNodes is a detached node whose children copy
		/// the parent's original children and whose Text holds the parent's label from before the
		/// collapse.
		/// </summary>
		private class VerbContainer 
		{
			public string Parent;
			public object ParentTag;
			public bool ParentChecked;
			public int ParentImageIndex;
			public int ParentSelectedImageIndex;

			public string Child;
			public object ChildTag;
			public bool ChildChecked;
			public int ChildImageIndex;
			public int ChildSelectedImageIndex;

			public TreeNode ParentNodes;


			public VerbContainer[] GetTableMeFirst()
			{
				List<VerbContainer> containers = new List<VerbContainer>();
				VerbContainer selectedContainer = this;

				do
				{
					containers.Add( selectedContainer );

					selectedContainer = selectedContainer.ParentTag as VerbContainer;
				} while( selectedContainer != null );

				return containers.ToArray();
			}

			/// <summary>
			/// Returns false when text and tag name the merged child. Otherwise it restores the
			/// node given as parent if they name the original parent, one of its saved children, or
			/// a match inside a container among those children. A return of true means it restored.
			/// </summary>
			public bool DeactivateIfNotSelected( VerbTree verbTree, string text, object tag, TreeNode parent, TreeView view )
			{
				if( text.Equals( Child ) )
				{
					if( ChildTag == tag || ChildTag.Equals( tag ) )
					{
						return false;
					}
				}

				if( text.Equals( Parent ) )
				{
					if( ParentTag == tag || ParentTag.Equals( tag ) )
					{
						verbTree.Deactivate( parent, view );
						return true;
					}
				}

				foreach( TreeNode node in ParentNodes.Nodes )
				{
					if( node.Text.Equals( text ) )
					{
						if( node.Tag == tag || node.Tag.Equals( tag ) )
						{
							verbTree.Deactivate( parent, view );
							return true;
						}
					}

					if( node.Tag is VerbContainer )
					{
						VerbContainer pContainer = node.Tag as VerbContainer;

						if( pContainer.DeactivateIfNotSelected( verbTree, text, tag, node, view ) )
						{
							verbTree.Deactivate( parent, view );
							return true;
						}
					}
				}

				return false;
			}

		}

		/// <summary>
		/// FullPath is recorded before the tree changes, so it is the path that RebuildTree
		/// compares against after a Refresh.
		/// </summary>
		public void Activate( TreeNode node )
		{
			TreeNode parent = FindVerbParent( node ); if( parent == null ) return;

			m_verbs[node.FullPath] = true;

			// The node's children become the parent's only children, replacing the node and all
			// its siblings, whose copies remain only in the container.
			TreeNode[] childNodes = new TreeNode[node.Nodes.Count];
			node.Nodes.CopyTo( childNodes, 0 );

			TreeNode copyParentNodes = new TreeNode();
			CopyNodes( parent.Nodes, copyParentNodes.Nodes );

			parent.Nodes.Clear();
			foreach( TreeNode child in childNodes)
			{
				parent.Nodes.Add( child );
			}

			{
				VerbContainer aContainer = new VerbContainer();
				aContainer.Parent = parent.Text;
				copyParentNodes.Text = parent.Text;    // so final name is as verb

				aContainer.ParentImageIndex = parent.ImageIndex;
				aContainer.ParentSelectedImageIndex = parent.SelectedImageIndex;

				aContainer.Child = node.Text;
				aContainer.ChildImageIndex = node.ImageIndex;
				aContainer.ChildSelectedImageIndex = node.SelectedImageIndex;

				aContainer.ParentTag = parent.Tag;
				aContainer.ParentChecked = parent.Checked;
				aContainer.ChildTag = node.Tag;
				aContainer.ChildChecked = node.Checked;

				aContainer.ParentNodes = copyParentNodes;

				// If the parent was already collapsed, ParentTag now holds the older container,
				// which forms the chain that Deactivate unwinds.
				parent.Tag = aContainer;

				{
					string parentVerbName = GetVerbName( parent.Text );

					int slashPos = parent.Text.IndexOf("\\");

					// With no backslash the label becomes "parent\child"; with one, the whole
					// label is kept and a further backslash is added before the child.
					parent.Text = ( slashPos == -1 ? parentVerbName : parent.Text ) + "\\" + GetVerbName( node.Text );

					parent.ImageIndex = aContainer.ChildImageIndex;
					parent.SelectedImageIndex = aContainer.ChildSelectedImageIndex;
				}
			}
		}

		public void Toggle( TreeNode node, TreeView view )
		{
			if( IsActivated( node ) )
			{
				Deactivate( node, view );
			}
			else
			{
				Activate( node );
			}
		}

		/// <summary>
		/// Undoes only the newest collapse. The children are rebuilt from a fresh copy of the saved
		/// ones, so they are new TreeNode objects. A chained node stays collapsed one level up.
		/// </summary>
		public void Deactivate( TreeNode node, TreeView view )
		{
			VerbContainer aContainer = node.Tag as VerbContainer;
			if( aContainer == null ) return;

			if( aContainer.ParentTag is VerbContainer )
			{
				node.Text = aContainer.ParentNodes.Text;
			}
			else
			{
				node.Text = aContainer.Parent;
			}

			node.Tag = aContainer.ParentTag;
			node.Checked = aContainer.ParentChecked;
			node.ImageIndex = aContainer.ParentImageIndex;
			node.SelectedImageIndex = aContainer.ParentSelectedImageIndex;

			node.Nodes.Clear();
			CopyNodes( aContainer.ParentNodes.Nodes, node.Nodes );
			node.Expand();

			// Without a view, nothing is selected and the m_verbs entry stays, so a later
			// RebuildTree collapses the node again. With several children that carry the merged
			// child's label, the last one ends up selected.
			if( view != null )
			{
				foreach( TreeNode childNode in node.Nodes )
				{
					if( childNode.Text == aContainer.Child )
					{
						view.SelectedNode = childNode;

						m_verbs.Remove( childNode.FullPath );
					}
				}
			}
		}
		#endregion
	}
}
