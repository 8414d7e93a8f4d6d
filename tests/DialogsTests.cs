using System;
using System.Windows.Forms;
using HelpLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>
	/// The help browser: the topics the editors' reference and how-tos list, nested as their data
	/// asks, and the search that picks a topic by its title before its text.
	/// </summary>
	public class DialogsTests
	{
		private static TreeView Tree(ObjectBrowserForm form)
		{
			foreach (Control control in form.Controls)
				if (control is TreeView)
					return (TreeView)control;
			return null;
		}

		private static TreeNode Child(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
				if (node.Text == text)
					return node;
			return null;
		}

		[Fact]
		public void QuarinoReferenceNestsEachNodesActionsUnderIt()
		{
			ObjectBrowserForm form = new ObjectBrowserForm();
			form.ObjectBrowserData = new QuarinoObjectBrowserData();
			TreeView tree = Tree(form);

			Assert.Equal(new[] { "Elements", "Layers", "Misc" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text, tree.Nodes[2].Text });
			Assert.Equal(3, tree.Nodes.Count);
			TreeNode curve = Child(tree.Nodes[0].Nodes, "curve");
			TreeNode clip = Child(tree.Nodes[1].Nodes, "clip");
			Assert.NotNull(Child(clip.Nodes, "Insert in Draw Order Action"));
			// An element's transparency is its colour's; a layer's covers what it draws.
			Assert.Contains("curve color", ((HelpTopic)Child(curve.Nodes, "Set Transparency Action").Tag).Body);
			Assert.Contains("everything drawn inside the clip", ((HelpTopic)Child(clip.Nodes, "Set Transparency Action").Tag).Body);
			// The elements after curve are its siblings, not its children.
			Assert.Null(Child(curve.Nodes, "ellipse"));
			Assert.NotNull(Child(tree.Nodes[0].Nodes, "ellipse"));
		}

		[Fact]
		public void SearchPicksATopicByTitleBeforeText()
		{
			ObjectBrowserForm form = new ObjectBrowserForm();
			form.ObjectBrowserData = new StickmanBrowserData();
			form.Show();
			TreeView tree = Tree(form);
			Assert.Equal(new[] { "Tools", "Animation Guidelines" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });

			form.searchTextBox.Text = "Expand Line";
			Assert.Equal("Expand Line", tree.SelectedNode.Text);
			Assert.Equal("Line Tool", tree.SelectedNode.Parent.Text);

			// No title holds it, the story's text does.
			form.searchTextBox.Text = "storyboard";
			Assert.Equal("Story", tree.SelectedNode.Text);

			form.searchTextBox.Text = "no such words here";
			Assert.Equal("Story", tree.SelectedNode.Text);
			form.Close();
		}
	}
}
