/*
 * A side panel for one figure's parent links. The owner fills the name properties, calls
 * RefreshData to show them and handles the five events. The control keeps no link of its own, and
 * the events carry no data, so a handler reads the properties or SelectedChildRelation. The layout
 * is a stack of top-docked labels and links over a list that fills the rest.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Shows the selected figure's parent at the start of the animation and at the current frame,
	/// each with links to choose or drop it, and the figures attached to it ("container\name").
	/// It only raises events; the app changes the parent graph and refreshes the control.
	/// </summary>
	public class ParentControl : UserControl
	{
		/// <summary>
		/// Each event is raised by its link, or by a double-click on the list, and only when a
		/// handler is attached.
		/// </summary>
		public event EventHandler SelectParentStart;
		public event EventHandler UnparentStart;
		public event EventHandler SelectParentAnimated;
		public event EventHandler UnparentAnimated;
		public event EventHandler SelectChildRelation;

		private Label itemLabel;
		private Label startLabel;
		private LinkLabel selectStartLink;
		private LinkLabel unparentStartLink;
		private Label animatedLabel;
		private LinkLabel selectAnimatedLink;
		private LinkLabel unparentAnimatedLink;
		private Label childrenLabel;
		private ListBox childrenListBox;

		/// <summary>
		/// Setting these fields changes nothing on screen until RefreshData runs.
		/// </summary>
		private string m_itemName;
		private string m_startParentName;
		private string m_startContainerName;
		private string m_animatedParentName;
		private string m_animatedContainerName;
		private int m_animatedFrameStart;
		private int m_frame;
		private string[] m_children;

		public ParentControl()
		{
			itemLabel = NewLabel(true);
			startLabel = NewLabel(false);
			selectStartLink = NewLink("Select parent...", new LinkLabelLinkClickedEventHandler(selectStartLink_LinkClicked));
			unparentStartLink = NewLink("Unparent", new LinkLabelLinkClickedEventHandler(unparentStartLink_LinkClicked));
			animatedLabel = NewLabel(false);
			selectAnimatedLink = NewLink("Select parent...", new LinkLabelLinkClickedEventHandler(selectAnimatedLink_LinkClicked));
			unparentAnimatedLink = NewLink("Unparent", new LinkLabelLinkClickedEventHandler(unparentAnimatedLink_LinkClicked));
			childrenLabel = NewLabel(true);
			childrenLabel.Text = "Children";
			childrenListBox = new ListBox();
			childrenListBox.Dock = DockStyle.Fill;
			childrenListBox.IntegralHeight = false;
			childrenListBox.DoubleClick += new EventHandler(childrenListBox_DoubleClick);

			// Docked controls are laid out in reverse order of adding.
			this.Controls.Add(childrenListBox);
			// itemLabel is added last, so it docks first and sits at the top. childrenLabel is
			// added first of these and sits right above the list, which takes the space left over.
			Control[] tops = new Control[] { itemLabel, startLabel, selectStartLink, unparentStartLink,
				animatedLabel, selectAnimatedLink, unparentAnimatedLink, childrenLabel };
			for (int i = tops.Length - 1; i >= 0; i--)
				this.Controls.Add(tops[i]);
		}

		/// <summary>
		/// Captions are 16 px black bars with bold white text; other labels are 32 px tall and hold
		/// the parent text.
		/// </summary>
		private Label NewLabel(bool caption)
		{
			Label label = new Label();
			label.Dock = DockStyle.Top;
			if (caption)
			{
				label.Height = 16;
				label.BackColor = Color.Black;
				label.ForeColor = Color.White;
				label.BorderStyle = BorderStyle.Fixed3D;
				label.TextAlign = ContentAlignment.TopCenter;
				label.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
			}
			else
			{
				label.Height = 32;
			}
			return label;
		}

		/// <summary>
		/// Every link is top-docked and 18 px tall, with its click handler attached here.
		/// </summary>
		private LinkLabel NewLink(string text, LinkLabelLinkClickedEventHandler handler)
		{
			LinkLabel link = new LinkLabel();
			link.Dock = DockStyle.Top;
			link.Height = 18;
			link.Text = text;
			link.LinkClicked += handler;
			return link;
		}

		public string ItemName
		{
			get { return m_itemName; }
			set { m_itemName = value; }
		}

		public string StartParentName
		{
			get { return m_startParentName; }
			set { m_startParentName = value; }
		}

		public string StartContainerName
		{
			get { return m_startContainerName; }
			set { m_startContainerName = value; }
		}

		public string AnimatedParentName
		{
			get { return m_animatedParentName; }
			set { m_animatedParentName = value; }
		}

		public string AnimatedContainerName
		{
			get { return m_animatedContainerName; }
			set { m_animatedContainerName = value; }
		}

		/// <summary>
		/// First frame of the parent link active at Frame.
		/// </summary>
		public int AnimatedFrameStart
		{
			get { return m_animatedFrameStart; }
			set { m_animatedFrameStart = value; }
		}

		public int Frame
		{
			get { return m_frame; }
			set { m_frame = value; }
		}

		/// <summary>
		/// The attached figures as "container\name".
		/// </summary>
		public string[] Children
		{
			get { return m_children; }
			set { m_children = value; }
		}

		/// <summary>
		/// The name of the chosen attached figure, or null.
		/// </summary>
		public string SelectedChildRelation
		{
			get
			{
				// The list holds the Children strings as given, so the selected item is a string.
				string child = (string)childrenListBox.SelectedItem;
				if (child == null)
					return null;
				// Keeps the text after the last backslash, so "Scene\Arm" gives "Arm". Without a
				// backslash LastIndexOf gives -1, and the whole text is returned.
				return child.Substring(child.LastIndexOf('\\') + 1);
			}
		}

		/// <summary>
		/// Shows the values set above; without ItemName every link is disabled.
		/// </summary>
		public void RefreshData()
		{
			bool hasItem = m_itemName != null;
			itemLabel.Text = hasItem ? m_itemName : "";
			startLabel.Text = "Start: " + ParentText(m_startParentName, m_startContainerName);
			// Example: frame 12 with parent Body from frame 5 and no container gives "Frame 12:
			// Body (from frame 5)". The "from frame" part is left out when there is no animated
			// parent.
			animatedLabel.Text = "Frame " + m_frame + ": " + ParentText(m_animatedParentName, m_animatedContainerName)
				+ (m_animatedParentName != null ? " (from frame " + m_animatedFrameStart + ")" : "");
			selectStartLink.Enabled = hasItem;
			// Unparent is offered only when there is a parent to remove.
			unparentStartLink.Enabled = hasItem && m_startParentName != null;
			selectAnimatedLink.Enabled = hasItem;
			unparentAnimatedLink.Enabled = hasItem && m_animatedParentName != null;

			// BeginUpdate and EndUpdate keep the list from redrawing for each item; a null
			// Children leaves the list empty.
			childrenListBox.BeginUpdate();
			childrenListBox.Items.Clear();
			if (m_children != null)
				childrenListBox.Items.AddRange(m_children);
			childrenListBox.EndUpdate();
		}

		private static string ParentText(string parent, string container)
		{
			// Gives "no parent", the bare name, or the name with the container in brackets after
			// Utils.ToEasyName.
			if (parent == null)
				return "no parent";
			if (container == null)
				return parent;
			return parent + " (" + Utils.ToEasyName(container) + ")";
		}

		private void selectStartLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The event carries no data; the handler decides which parent to pick.
			if (SelectParentStart != null)
				SelectParentStart(this, new EventArgs());
		}

		private void unparentStartLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (UnparentStart != null)
				UnparentStart(this, new EventArgs());
		}

		private void selectAnimatedLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (SelectParentAnimated != null)
				SelectParentAnimated(this, new EventArgs());
		}

		private void unparentAnimatedLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (UnparentAnimated != null)
				UnparentAnimated(this, new EventArgs());
		}

		private void childrenListBox_DoubleClick(object sender, EventArgs e)
		{
			// A double-click with nothing selected raises nothing, so the handler always finds
			// SelectedChildRelation set.
			if (childrenListBox.SelectedItem != null && SelectChildRelation != null)
				SelectChildRelation(this, new EventArgs());
		}
	}
}
