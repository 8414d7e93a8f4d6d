using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Caption and tree of a figure's control point collections. Path is the backslash path of the
	/// selected collection from "Root" ("Root\Arm\Hand"); a collection without points of its own
	/// is shown but cannot be chosen, apart from the root, which is chosen while no other is.
	/// </summary>
	public class PointControl : UserControl
	{
		public delegate void SelectedControlPointCollectionChangedEventHandler(object sender, ControlPointCollectionEventArgs evt);
		public event SelectedControlPointCollectionChangedEventHandler SelectedControlPointCollectionChanged;

		private Label captionLabel;
		private TreeView pointsTreeView;
		private ControlPointCollection m_controlPoints;
		private string m_controlPointsText = "Control Points";
		private string m_path;
		private bool m_refreshing = false;

		public PointControl()
		{
			captionLabel = new Label();
			captionLabel.Dock = DockStyle.Top;
			captionLabel.Height = 16;
			captionLabel.BackColor = Color.Black;
			captionLabel.ForeColor = Color.White;
			captionLabel.BorderStyle = BorderStyle.Fixed3D;
			captionLabel.TextAlign = ContentAlignment.TopCenter;
			captionLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);

			pointsTreeView = new TreeView();
			pointsTreeView.Dock = DockStyle.Fill;
			pointsTreeView.HideSelection = false;
			pointsTreeView.AfterSelect += new TreeViewEventHandler(pointsTreeView_AfterSelect);

			this.Controls.Add(pointsTreeView);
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
		public string ControlPointsText
		{
			get { return m_controlPointsText; }
			set
			{
				m_controlPointsText = value;
				if (pointsTreeView.Nodes.Count > 0)
					pointsTreeView.Nodes[0].Text = value;
			}
		}

		/// <summary>
		/// The collections shown; RefreshData shows a new value.
		/// </summary>
		[Browsable(false)]
		public ControlPointCollection ControlPoints
		{
			get { return m_controlPoints; }
			set { m_controlPoints = value; }
		}

		/// <summary>
		/// Path of the selected collection, or null. Setting it selects the matching node without
		/// raising SelectedControlPointCollectionChanged.
		/// </summary>
		public string Path
		{
			get { return m_path; }
			set
			{
				m_path = value;
				m_refreshing = true;
				pointsTreeView.SelectedNode = FindNode(pointsTreeView.Nodes, value);
				m_refreshing = false;
			}
		}

		/// <summary>
		/// The selected collection, or null.
		/// </summary>
		[Browsable(false)]
		public ControlPointCollection SelectedPointsControl
		{
			get
			{
				if (m_controlPoints == null || m_path == null)
					return null;
				return m_controlPoints.GetCollection(m_path);
			}
		}

		/// <summary>
		/// Shows the collections of doc (none for null), keeping the selected path while the new
		/// document still has it.
		/// </summary>
		public void DisplayDocument(QuarinoDocument doc)
		{
			m_controlPoints = doc == null ? null : ControlPointCollection.FromDocument(doc);
			RefreshData();
		}

		public void RefreshData()
		{
			string oldPath = m_path;
			m_refreshing = true;
			pointsTreeView.BeginUpdate();
			pointsTreeView.Nodes.Clear();
			if (m_controlPoints != null)
			{
				TreeNode root = AddNode(pointsTreeView.Nodes, m_controlPoints, m_controlPoints.Name);
				root.Text = m_controlPointsText;
				pointsTreeView.ExpandAll();
			}
			pointsTreeView.EndUpdate();
			TreeNode selected = FindNode(pointsTreeView.Nodes, oldPath);
			if (selected == null && pointsTreeView.Nodes.Count > 0)
				selected = pointsTreeView.Nodes[0];
			pointsTreeView.SelectedNode = selected;
			m_refreshing = false;
			m_path = selected == null ? null : (string)selected.Tag;
			if (m_path != oldPath)
				OnSelectedControlPointCollectionChanged();
		}

		private TreeNode AddNode(TreeNodeCollection nodes, ControlPointCollection coll, string path)
		{
			TreeNode node = new TreeNode(Utils.ToEasyName(coll.Name));
			// Only the root and a collection with points of its own can be chosen.
			node.Tag = coll.GetPoints().Length > 0 || nodes == pointsTreeView.Nodes ? path : null;
			if (node.Tag == null)
				node.ForeColor = SystemColors.GrayText;
			nodes.Add(node);
			foreach (ControlPointCollection child in coll.GetChildren())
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

		private void pointsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (m_refreshing)
				return;
			string path = e.Node == null ? null : (string)e.Node.Tag;
			if (path == m_path)
				return;
			m_path = path;
			OnSelectedControlPointCollectionChanged();
		}

		private void OnSelectedControlPointCollectionChanged()
		{
			if (SelectedControlPointCollectionChanged != null)
				SelectedControlPointCollectionChanged(this, new ControlPointCollectionEventArgs());
		}
	}
}
