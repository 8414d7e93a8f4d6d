using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Caption and tree of a figure's switch collections. Path is the backslash path of the
	/// selected collection from "Base" ("Base\Head\Mouth"); a collection without a switch of its
	/// own is shown but cannot be chosen.
	/// </summary>
	public class SwitchControl : UserControl
	{
		public delegate void SelectedSwitchCollectionChangedEventHandler(object sender, SwitchCollectionEventArgs evt);
		public event SelectedSwitchCollectionChangedEventHandler SelectedSwitchCollectionChanged;

		private Label captionLabel;
		private TreeView switchesTreeView;
		private SwitchCollection m_switches;
		private string m_switchesText = "Switches";
		private string m_path;
		private bool m_refreshing = false;

		public SwitchControl()
		{
			captionLabel = new Label();
			captionLabel.Dock = DockStyle.Top;
			captionLabel.Height = 16;
			captionLabel.BackColor = Color.Black;
			captionLabel.ForeColor = Color.White;
			captionLabel.BorderStyle = BorderStyle.Fixed3D;
			captionLabel.TextAlign = ContentAlignment.TopCenter;
			captionLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);

			switchesTreeView = new TreeView();
			switchesTreeView.Dock = DockStyle.Fill;
			switchesTreeView.HideSelection = false;
			switchesTreeView.AfterSelect += new TreeViewEventHandler(switchesTreeView_AfterSelect);

			this.Controls.Add(switchesTreeView);
			this.Controls.Add(captionLabel);
		}

		public string LabelText
		{
			get { return captionLabel.Text; }
			set { captionLabel.Text = value; }
		}

		/// <summary>
		/// The text of the root node.
		/// </summary>
		public string SwitchesText
		{
			get { return m_switchesText; }
			set
			{
				m_switchesText = value;
				if (switchesTreeView.Nodes.Count > 0)
					switchesTreeView.Nodes[0].Text = value;
			}
		}

		/// <summary>
		/// The collections shown; DisplayDocument sets and shows them.
		/// </summary>
		[Browsable(false)]
		public SwitchCollection Switches
		{
			get { return m_switches; }
			set { m_switches = value; }
		}

		/// <summary>
		/// Path of the selected collection, or null. Setting it selects the matching node without
		/// raising SelectedSwitchCollectionChanged.
		/// </summary>
		public string Path
		{
			get { return m_path; }
			set
			{
				m_path = value;
				m_refreshing = true;
				switchesTreeView.SelectedNode = FindNode(switchesTreeView.Nodes, value);
				m_refreshing = false;
			}
		}

		/// <summary>
		/// The collection at Path, found by following its names down from the root, or null.
		/// </summary>
		[Browsable(false)]
		public SwitchCollection SelectedSwitchCollection
		{
			get
			{
				if (m_switches == null || m_path == null)
					return null;
				string[] names = m_path.Split('\\');
				if (names[0] != m_switches.Name)
					return null;
				SwitchCollection current = m_switches;
				for (int i = 1; i < names.Length && current != null; i++)
				{
					SwitchCollection next = null;
					foreach (SwitchCollection child in current.GetChildren())
					{
						if (child.Name == names[i])
						{
							next = child;
							break;
						}
					}
					current = next;
				}
				return current;
			}
		}

		/// <summary>
		/// Shows the switches of doc (none for null), keeping the selected path while the new
		/// document still has it.
		/// </summary>
		public void DisplayDocument(QuarinoDocument doc)
		{
			m_switches = doc == null ? null : SwitchCollection.FromDocument(doc);
			string oldPath = m_path;
			m_refreshing = true;
			switchesTreeView.BeginUpdate();
			switchesTreeView.Nodes.Clear();
			if (m_switches != null)
			{
				TreeNode root = AddNode(switchesTreeView.Nodes, m_switches, m_switches.Name);
				root.Text = m_switchesText;
				switchesTreeView.ExpandAll();
			}
			switchesTreeView.EndUpdate();
			TreeNode selected = FindNode(switchesTreeView.Nodes, oldPath);
			switchesTreeView.SelectedNode = selected;
			m_refreshing = false;
			m_path = selected == null ? null : (string)selected.Tag;
			if (m_path != oldPath)
				OnSelectedSwitchCollectionChanged();
		}

		private TreeNode AddNode(TreeNodeCollection nodes, SwitchCollection coll, string path)
		{
			TreeNode node = new TreeNode(Utils.ToEasyName(coll.Name));
			node.Tag = coll.Switch != null ? path : null;
			if (node.Tag == null)
				node.ForeColor = SystemColors.GrayText;
			nodes.Add(node);
			foreach (SwitchCollection child in coll.GetChildren())
				AddNode(node.Nodes, child, path + "\\" + child.Name);
			return node;
		}

		private static TreeNode FindNode(TreeNodeCollection nodes, string path)
		{
			if (path == null)
				return null;
			foreach (TreeNode node in nodes)
			{
				if (path.Equals(node.Tag))
					return node;
				TreeNode found = FindNode(node.Nodes, path);
				if (found != null)
					return found;
			}
			return null;
		}

		private void switchesTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (m_refreshing)
				return;
			string path = e.Node == null ? null : (string)e.Node.Tag;
			if (path == m_path)
				return;
			m_path = path;
			OnSelectedSwitchCollectionChanged();
		}

		private void OnSelectedSwitchCollectionChanged()
		{
			if (SelectedSwitchCollectionChanged != null)
				SelectedSwitchCollectionChanged(this, new SwitchCollectionEventArgs(SelectedSwitchCollection));
		}
	}
}
