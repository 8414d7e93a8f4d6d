using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace HelpLib
{
	/// <summary>
	/// Shows help topics as a tree with the selected topic's text beside it. The topics come from
	/// the IObjectBrowserData, which adds them with AddNode; StartAddSubNodes nests the following
	/// nodes under the node added last, EndAddSubNodes goes back one level. Typing in the search
	/// box selects the first topic whose title, then whose text, holds the typed words.
	/// </summary>
	public class ObjectBrowserForm : System.Windows.Forms.Form
	{
		#region constructors
		public ObjectBrowserForm()
		{
			searchTextBox = new TextBox();
			searchTextBox.Dock = DockStyle.Top;
			searchTextBox.TextChanged += new EventHandler(searchTextBox_TextChanged);

			m_tree = new TreeView();
			m_tree.Dock = DockStyle.Left;
			m_tree.Width = 220;
			m_tree.HideSelection = false;
			m_tree.AfterSelect += new TreeViewEventHandler(m_tree_AfterSelect);

			m_bodyTextBox = new TextBox();
			m_bodyTextBox.Dock = DockStyle.Fill;
			m_bodyTextBox.Multiline = true;
			m_bodyTextBox.ReadOnly = true;
			m_bodyTextBox.ScrollBars = ScrollBars.Both;
			m_bodyTextBox.WordWrap = false;
			m_bodyTextBox.BackColor = SystemColors.Window;
			m_bodyTextBox.Font = new Font("Courier New", 9f);

			Controls.Add(m_bodyTextBox);
			Controls.Add(m_tree);
			Controls.Add(searchTextBox);
			Text = "Object Browser";
			ClientSize = new Size(760, 480);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Load += new EventHandler(ObjectBrowserForm_Load);
		}
		#endregion

		#region methods
		/// <summary>
		/// Adds the topic at the current depth and returns its tree node.
		/// </summary>
		public TreeNode AddNode(HelpTopic topic)
		{
			TreeNode node = new TreeNode(topic.Title);
			node.Tag = topic;
			CurrentNodes.Add(node);
			m_lastNode = node;
			return node;
		}

		/// <summary>
		/// The nodes added next become children of the node added last.
		/// </summary>
		public void StartAddSubNodes()
		{
			if (m_lastNode == null)
				return;
			m_parents.Push(m_lastNode);
		}

		public void EndAddSubNodes()
		{
			if (m_parents.Count > 0)
				m_lastNode = (TreeNode)m_parents.Pop();
		}

		/// <summary>
		/// Selects the first topic, in tree order, whose title holds the text; if none does, the
		/// first whose body holds it. Returns false when no topic matches.
		/// </summary>
		private bool Search(string text)
		{
			if (text == null || text.Trim() == "")
				return false;
			text = text.Trim().ToLower();
			TreeNode found = Find(m_tree.Nodes, text, false);
			if (found == null)
				found = Find(m_tree.Nodes, text, true);
			if (found == null)
				return false;
			m_tree.SelectedNode = found;
			if (m_tree.IsHandleCreated)
				found.EnsureVisible();
			return true;
		}

		private TreeNode Find(TreeNodeCollection nodes, string text, bool inBody)
		{
			foreach (TreeNode node in nodes)
			{
				HelpTopic topic = (HelpTopic)node.Tag;
				string s = inBody ? topic.Body : topic.Title;
				if (s != null && s.ToLower().IndexOf(text) >= 0)
					return node;
				TreeNode child = Find(node.Nodes, text, inBody);
				if (child != null)
					return child;
			}
			return null;
		}

		/// <summary>
		/// Clears the tree and lets the data add its topics again.
		/// </summary>
		private void ListTopics()
		{
			m_tree.BeginUpdate();
			m_tree.Nodes.Clear();
			m_parents.Clear();
			m_lastNode = null;
			if (m_data != null)
				m_data.ListTopics(this);
			m_tree.EndUpdate();
			m_listed = true;
		}

		private TreeNodeCollection CurrentNodes
		{
			get
			{
				if (m_parents.Count == 0)
					return m_tree.Nodes;
				return ((TreeNode)m_parents.Peek()).Nodes;
			}
		}

		private void ObjectBrowserForm_Load(object sender, EventArgs e)
		{
			if (!m_listed)
				ListTopics();
			if (!Search(searchTextBox.Text) && m_tree.Nodes.Count > 0)
				m_tree.SelectedNode = m_tree.Nodes[0];
		}

		private void searchTextBox_TextChanged(object sender, EventArgs e)
		{
			if (m_listed)
				Search(searchTextBox.Text);
		}

		private void m_tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			HelpTopic topic = e.Node == null ? null : (HelpTopic)e.Node.Tag;
			m_bodyTextBox.Text = topic == null ? "" : topic.Body;
		}
		#endregion

		#region properties
		/// <summary>
		/// Setting it lists the data's topics in the tree.
		/// </summary>
		public IObjectBrowserData ObjectBrowserData
		{
			get { return m_data; }
			set
			{
				m_data = value;
				ListTopics();
			}
		}
		#endregion

		#region fields
		public TextBox searchTextBox;
		private TreeView m_tree;
		private TextBox m_bodyTextBox;
		private IObjectBrowserData m_data;
		private TreeNode m_lastNode;
		private Stack m_parents = new Stack();
		private bool m_listed;
		#endregion
	}
}
