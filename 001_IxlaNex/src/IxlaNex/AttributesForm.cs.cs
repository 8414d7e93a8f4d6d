/*
 * Lets a user edit the attribute groups of a QuarinoDocument that is assigned through Figure
 * before the form loads. The tree shows three levels (groups, attributes, items), and each node's
 * Tag holds the model object. The New menu adds entries, Delete removes them, and the text box
 * edits a group's ShowIndex or an item's Zorder. After each change the tree is rebuilt through
 * RefreshGroups, and the preview is redrawn through renderBox_Paint, which renders the figure into
 * an offscreen bitmap.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using Microsoft.VisualBasic;

namespace IxlaNex {
	public class AttributesForm : Form {
		private TreeView attributesTree;
		/// <summary>
		/// Gives the current time to GDIGraphics in renderBox_Paint and is passed to every document
		/// loaded as an attribute item.
		/// </summary>
		private QuarinoTimeServer m_timeServer = new QuarinoTimeServer();
		private PictureBox renderBox;
		private Button newButton;
		private Button deleteButton;
		/// <summary>
		/// Its Offset is reset to the centre of renderBox on Load and on Resize, and its Matrix is
		/// multiplied into the preview transform.
		/// </summary>
		private MatrixElement m_camera = new MatrixElement();
		private TextBox zorderTextBox;
		private ContextMenu newMenu;
		private MenuItem newAttributeGroupMenuItem;
		private MenuItem newAttributeMenuItem;
		private MenuItem newItemMenuItem;
		private Label zorderLabel;
		private AttributeGroupCollection m_groups;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Allocated lazily in renderBox_Paint and replaced whenever renderBox changes size,
		/// together with m_mask.
		/// </summary>
		Bitmap m_buffer = null;
		Bitmap m_mask = null;
		QuarinoDocument m_figure;

		public AttributesForm() {
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			ResourceManager resources = new System.Resources.ResourceManager(typeof(AttributesForm));
			this.attributesTree = new System.Windows.Forms.TreeView();
			this.renderBox = new System.Windows.Forms.PictureBox();
			this.newButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.zorderLabel = new System.Windows.Forms.Label();
			this.zorderTextBox = new System.Windows.Forms.TextBox();
			this.newMenu = new System.Windows.Forms.ContextMenu();
			this.newAttributeGroupMenuItem = new System.Windows.Forms.MenuItem();
			this.newAttributeMenuItem = new System.Windows.Forms.MenuItem();
			this.newItemMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// attributesTree
			// 
			this.attributesTree.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.attributesTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.attributesTree.HideSelection = false;
			this.attributesTree.ImageIndex = -1;
			this.attributesTree.Location = new System.Drawing.Point(8, 64);
			this.attributesTree.Name = "attributesTree";
			this.attributesTree.SelectedImageIndex = -1;
			this.attributesTree.Size = new System.Drawing.Size(168, 384);
			this.attributesTree.TabIndex = 0;
			this.attributesTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.attributesTree_AfterSelect);
			// 
			// renderBox
			// 
			this.renderBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.renderBox.BackColor = System.Drawing.Color.White;
			this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.renderBox.Location = new System.Drawing.Point(184, 8);
			this.renderBox.Name = "renderBox";
			this.renderBox.Size = new System.Drawing.Size(504, 440);
			this.renderBox.TabIndex = 1;
			this.renderBox.TabStop = false;
			this.renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
			// 
			// newButton
			// 
			this.newButton.BackColor = System.Drawing.SystemColors.Control;
			this.newButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.newButton.Location = new System.Drawing.Point(8, 8);
			this.newButton.Name = "newButton";
			this.newButton.Size = new System.Drawing.Size(80, 23);
			this.newButton.TabIndex = 2;
			this.newButton.Text = "New...";
			this.newButton.Click += new System.EventHandler(this.newButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.BackColor = System.Drawing.SystemColors.Control;
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.deleteButton.Location = new System.Drawing.Point(96, 8);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(80, 23);
			this.deleteButton.TabIndex = 3;
			this.deleteButton.Text = "Delete";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// zorderLabel
			// 
			this.zorderLabel.Location = new System.Drawing.Point(8, 40);
			this.zorderLabel.Name = "zorderLabel";
			this.zorderLabel.Size = new System.Drawing.Size(72, 23);
			this.zorderLabel.TabIndex = 4;
			this.zorderLabel.Text = "ZOrder";
			// 
			// zorderTextBox
			// 
			this.zorderTextBox.Location = new System.Drawing.Point(80, 40);
			this.zorderTextBox.Name = "zorderTextBox";
			this.zorderTextBox.Size = new System.Drawing.Size(96, 21);
			this.zorderTextBox.TabIndex = 5;
			this.zorderTextBox.Text = "0";
			this.zorderTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.zorderTextBox.TextChanged += new System.EventHandler(this.zorderTextBox_TextChanged);
			// 
			// newMenu
			// 
			this.newMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.newAttributeGroupMenuItem,
																					this.newAttributeMenuItem,
																					this.newItemMenuItem});
			this.newMenu.Popup += new System.EventHandler(this.newMenu_Popup);
			// 
			// newAttributeGroupMenuItem
			// 
			this.newAttributeGroupMenuItem.Index = 0;
			this.newAttributeGroupMenuItem.Text = "Attribute Group";
			this.newAttributeGroupMenuItem.Click += new System.EventHandler(this.newAttributeGroupMenuItem_Click);
			// 
			// newAttributeMenuItem
			// 
			this.newAttributeMenuItem.Index = 1;
			this.newAttributeMenuItem.Text = "Attribute";
			this.newAttributeMenuItem.Click += new System.EventHandler(this.newAttributeMenuItem_Click);
			// 
			// newItemMenuItem
			// 
			this.newItemMenuItem.Index = 2;
			this.newItemMenuItem.Text = "Attribute Item";
			this.newItemMenuItem.Click += new System.EventHandler(this.newItemMenuItem_Click);
			// 
			// AttributesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(696, 454);
			this.Controls.Add(this.zorderTextBox);
			this.Controls.Add(this.zorderLabel);
			this.Controls.Add(this.deleteButton);
			this.Controls.Add(this.newButton);
			this.Controls.Add(this.renderBox);
			this.Controls.Add(this.attributesTree);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AttributesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Attributes";
			this.Resize += new System.EventHandler(this.AttributesForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AttributesForm_Closing);
			this.Load += new System.EventHandler(this.AttributesForm_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Returns null until AttributesForm_Load has copied the figure's groups into m_groups.
		/// </summary>
		public AttributeGroupCollection AttributeGroupCollection { 
			get { 
				return m_groups; 
			}
		}

		/// <summary>
		/// Figure must already be set, because this reads m_figure.AttributeGroups. Turning on
		/// RunExpressions affects the figure from then on.
		/// </summary>
		private void AttributesForm_Load(object sender, EventArgs e) {
			m_camera.Offset = new PointF(renderBox.Width/2f, renderBox.Height/2f);
			m_groups = m_figure.AttributeGroups;
			m_figure.RunExpressions = true;

			RefreshGroups();
		}

		/// <summary>
		/// Rebuilds every node from scratch, so the current selection is lost. Attribute nodes are
		/// labelled with their zero-based position in the group (0, 1, 2…), and item nodes with
		/// Utils.ToEasyName of their container. The other handlers test the Tag type to tell which
		/// level is selected.
		/// </summary>
		void RefreshGroups() {
			attributesTree.Nodes.Clear();
			attributesTree.BeginUpdate();

			AttributeGroup[] groups = m_groups.GetAttributeGroups();
			foreach(AttributeGroup group in groups) {
				TreeNode groupNode = new TreeNode(group.Name);
				groupNode.Tag = group;

				AttributeGroup.Attribute[] attributes = group.GetAttributes();
				int num = 0;
				foreach(AttributeGroup.Attribute attribute in attributes) {
					TreeNode attNode = new TreeNode(num.ToString());
					attNode.Tag = attribute;

					AttributeGroup.Attribute.Item[] items = attribute.GetItems();
					foreach(AttributeGroup.Attribute.Item item in items) {
						TreeNode itemNode = new TreeNode(Utils.ToEasyName(item.Container));
						itemNode.Tag = item;
						attNode.Nodes.Add(itemNode);
					}

					groupNode.Nodes.Add(attNode);
					num++;
				}

				attributesTree.Nodes.Add(groupNode);
			}
			attributesTree.EndUpdate();
		}

		private void newButton_Click(object sender, EventArgs e) {
			// Opening the menu raises newMenu_Popup, which enables the entries that fit the
			// current selection.
			newMenu.Show(newButton, newButton.PointToClient(Cursor.Position));
		}

		private void newAttributeGroupMenuItem_Click(object sender, EventArgs e) {
			// A cancelled or whitespace-only name adds nothing. Otherwise the name is stored
			// trimmed.
			string name = Interaction.InputBox("Name:", "Name for New Attribute Group", null, -1, -1);
			if(name != null && name.Trim() != "") {
				AttributeGroup group = new AttributeGroup();
				group.Name = name.Trim();
				m_groups.AddAttributeGroup(group);
				RefreshGroups();
			}
		}

		private void newAttributeMenuItem_Click(object sender, EventArgs e) {
			TreeNode selectedNode = attributesTree.SelectedNode;
			if(selectedNode != null && selectedNode.Tag is AttributeGroup) {
				AttributeGroup group = (AttributeGroup)selectedNode.Tag;
				AttributeGroup.Attribute newAttribute = new AttributeGroup.Attribute();
				group.AddAttribute(newAttribute);
				RefreshGroups();
			}
		}

		/// <summary>
		/// Loads a .quarino file as an item, asks which container of the figure to attach it to,
		/// and re-expresses the loaded part's placement against that container. Any failure, such
		/// as an unreadable file or a container that is not a MatrixElement, is reported in a
		/// message box and nothing is added. Cancelling the container dialog also adds nothing.
		/// </summary>
		private void newItemMenuItem_Click(object sender, EventArgs e) {
			TreeNode selectedNode = attributesTree.SelectedNode;
			if(selectedNode != null && selectedNode.Tag is AttributeGroup.Attribute) {
				AttributeGroup.Attribute attribute = (AttributeGroup.Attribute)selectedNode.Tag;
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = "Quarino files (*.quarino)|*.quarino";
				if(dialog.ShowDialog() == DialogResult.OK) {
					try {
						QuarinoDocument doc = new QuarinoDocument(m_timeServer, renderBox, null);

						doc.ReadFromFile(dialog.FileName);

						AttributeGroup.Attribute.Item item = new AttributeGroup.Attribute.Item();

						item.Part = doc;
					
						SelectContainer cf = new SelectContainer();
						cf.Figure = m_figure;
						if(cf.ShowDialog() == DialogResult.OK) {
							string containerName = cf.ContainerName;

							MatrixElement conElem = (MatrixElement)m_figure.Calculator[containerName];

							System.Drawing.Drawing2D.Matrix figMatrix = m_figure.Placement.Matrix.Clone();
							System.Drawing.Drawing2D.Matrix conMatrix = conElem.Matrix.Clone();
							System.Drawing.Drawing2D.Matrix attMatrix = doc.Placement.Matrix.Clone();

							conMatrix.Invert();
							figMatrix.Invert();

							// Multiply prepends by default, so the product is figInv·conInv·att.
							// With GDI+ row vectors, a point passes through the figure's inverse,
							// then the container's inverse, then the loaded part's own placement.
							System.Drawing.Drawing2D.Matrix insertedPart = new System.Drawing.Drawing2D.Matrix();
							insertedPart.Multiply(attMatrix);
							insertedPart.Multiply(conMatrix);
							insertedPart.Multiply(figMatrix);

							MatrixElement matInfo = MatrixElement.GetMatrixInfo(insertedPart);

							doc.Placement.CopyFrom(matInfo);

							item.Container = containerName;
							// New items start at Zorder -1. The value can then be edited through
							// the text box.
							item.Zorder = -1;
							attribute.AddItem(item);


							m_figure.RefreshAttributeDrawing();
							RefreshGroups();
							RefreshGraphics();
						}
					} catch(Exception ex) {
						MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		/// Whichever way the form is closed, the caller receives DialogResult.OK.
		/// </summary>
		private void AttributesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			this.DialogResult = DialogResult.OK;
		}

		public QuarinoDocument Figure {
			get {
				return m_figure;
			}
			set {
				m_figure = value;
			}
		}

		/// <summary>
		/// The base matrix moves the origin to the centre of the box. For a 504×440 box that is
		/// (252, 220). The camera matrix is then multiplied in, the figure is drawn at the time
		/// server's current time, and the finished buffer is copied to the screen in one step.
		/// </summary>
		private void renderBox_Paint(object sender, PaintEventArgs e) {
			int w = renderBox.Width;
			int h = renderBox.Height;
			if(m_buffer == null || m_buffer.Width != w || m_buffer.Height != h) {
				m_buffer = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				m_mask = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			}

			Graphics renderGraphics = Graphics.FromImage(m_buffer);

			renderGraphics.Clear(renderBox.BackColor);

			System.Drawing.Drawing2D.Matrix mat = new System.Drawing.Drawing2D.Matrix();
			mat.Translate((float)renderBox.Width / 2.0f, ((float)renderBox.Height / 2.0f));

			GDIGraphics gGraphics = new GDIGraphics(renderGraphics, m_buffer, m_mask, 1.0f, null, false, (float)m_timeServer.Time, true, mat);
			gGraphics.MultiplyTransform(this, m_camera.Matrix);
			
			m_figure.Draw(gGraphics, true);

			e.Graphics.DrawImage(m_buffer, 0, 0);
		}

		public void RefreshGraphics() {
			renderBox.Refresh();
		}

		private void AttributesForm_Resize(object sender, EventArgs e) {
			m_camera.Offset = new PointF(renderBox.Width/2f, renderBox.Height/2f);
			RefreshGraphics();
		}

		/// <summary>
		/// Setting the text here raises zorderTextBox_TextChanged, which writes the same value
		/// straight back. Attribute nodes have nothing to edit, so the box is disabled for them.
		/// </summary>
		private void attributesTree_AfterSelect(object sender, TreeViewEventArgs e) {
			TreeNode node = attributesTree.SelectedNode;
			if(node != null) {
				if(node.Tag is AttributeGroup) {
					zorderLabel.Text = "Show Index";
					zorderTextBox.Text = ((AttributeGroup)node.Tag).ShowIndex.ToString();
					zorderTextBox.Enabled = true;
				} else if(node.Tag is AttributeGroup.Attribute.Item) {
					zorderLabel.Text = "ZOrder";
					zorderTextBox.Text = ((AttributeGroup.Attribute.Item)node.Tag).Zorder.ToString();
					zorderTextBox.Enabled = true;
				} else {
					zorderTextBox.Enabled = false;
				}
			}
		}

		/// <summary>
		/// A group's ShowIndex must lie between -1 and Count-1. With Count 3, the values -1, 0, 1
		/// and 2 are accepted and 3 is rejected. An item's Zorder accepts any int. Text that is
		/// rejected or fails to parse turns the box red and leaves the model unchanged.
		/// </summary>
		private void zorderTextBox_TextChanged(object sender, EventArgs e) {
			TreeNode node = attributesTree.SelectedNode;
			if(node != null) {
				if(node.Tag is AttributeGroup) {
					try {
						int show = int.Parse(zorderTextBox.Text);
						AttributeGroup a = (AttributeGroup)node.Tag;
						if(show >= a.Count || show < -1) {
							zorderTextBox.BackColor = Color.Red;
						} else {
							a.ShowIndex = show;
							zorderTextBox.BackColor = Color.White;
							m_figure.RefreshAttributeDrawing();
							RefreshGraphics();
						}
					} catch {
						zorderTextBox.BackColor = Color.Red;
					}
				} else if(node.Tag is AttributeGroup.Attribute.Item) {
					try {
						int zorder = int.Parse(zorderTextBox.Text);
						zorderTextBox.BackColor = Color.White;
						((AttributeGroup.Attribute.Item)node.Tag).Zorder = zorder;
						m_figure.RefreshAttributeDrawing();
						RefreshGraphics();
					} catch {
						zorderTextBox.BackColor = Color.Red;
					}
				}
			}
		}

		/// <summary>
		/// Attributes and items are removed through their parent node's Tag, which RefreshGroups
		/// always sets to the owning group or attribute. After the removal, the tree, the figure's
		/// attribute drawing and the preview are all refreshed.
		/// </summary>
		private void deleteButton_Click(object sender, EventArgs e) {
			TreeNode node = attributesTree.SelectedNode;
			if(node != null && MessageBox.Show("Are you sure you want to delete the selection?", "Delete Selection", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
				if(node.Tag is AttributeGroup) { // attribute group
					m_groups.RemoveAttributeGroup((AttributeGroup)node.Tag);
				} else if(node.Tag is AttributeGroup.Attribute) { // attribute
					AttributeGroup g = (AttributeGroup)node.Parent.Tag;
					g.RemoveAttribute((AttributeGroup.Attribute)node.Tag);
				} else if(node.Tag is AttributeGroup.Attribute.Item) { // item
					AttributeGroup.Attribute att = (AttributeGroup.Attribute)node.Parent.Tag;
					att.RemoveItem((AttributeGroup.Attribute.Item)node.Tag);
				}
				RefreshGroups();
				m_figure.RefreshAttributeDrawing();
				RefreshGraphics();
			}
		}

		/// <summary>
		/// The Delete button's enabled state is also updated here, so it changes only when this
		/// menu opens. Attribute needs a selected group, and Attribute Item needs a selected
		/// attribute.
		/// </summary>
		private void newMenu_Popup(object sender, EventArgs e) {
			TreeNode node = attributesTree.SelectedNode;
			bool isnode = (node != null);
			bool isgroup = isnode && node.Tag is AttributeGroup;
			bool isattribute = isnode && node.Tag is AttributeGroup.Attribute;

			deleteButton.Enabled = isnode;
			newAttributeMenuItem.Enabled = isgroup;
			newItemMenuItem.Enabled = isattribute;
		}
	}
}
