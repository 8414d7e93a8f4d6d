/*
 * Shows the draw operations of a QuarinoDocument as a tree in a WinForms user control, and lets
 * the user reorder, regroup, unparent, hide, clone, cut, copy and paste them. RefreshData rebuilds
 * the tree from the document's DrawOrderManager and stores each IDrawOperation in its TreeNode's
 * Tag. Most edits change the model first, record sub-undos in an UndoSubUndoListAction, and then
 * either rebuild the tree or patch it. Selection changes go out through
 * SelectedDrawOperationChanged, which the m_raiseDrawOperationChanged flag holds back while the
 * control selects nodes itself. When Auto Transform is checked, moves into another group call
 * TransformDrawOperation, which converts geometry out through the MatrixDrawOperation ancestors of
 * the old place and into those of the new place.
 */
namespace IxlaNex {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Diagnostics;
	using System.ComponentModel;
	using SvenLib;
	using static IxlaNex.Language;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Resources;

	public partial class DrawOrderControl : System.Windows.Forms.UserControl {
		#region Required designer variable.
		/// <summary>
		/// Owns the image list and the tooltip, which are created with it in InitializeComponent,
		/// so Dispose frees them along with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Design Variables
		internal System.Windows.Forms.Label drawOrderLabel;
		internal System.Windows.Forms.TreeView drawOrderTree;
		internal System.Windows.Forms.ImageList images;
		internal System.Windows.Forms.Button upButton;
		internal System.Windows.Forms.Button downButton;
		internal System.Windows.Forms.Button parentButton;
		internal System.Windows.Forms.Button deleteButton;
		internal System.Windows.Forms.Button duplicateButton;
		internal System.Windows.Forms.CheckBox autoTransformCheckBox;
        /// <summary>
        /// Attached to the tree only while Editable is true, so Select Variable, Cut, Copy and
        /// Paste are offered through the menu only then.
        /// </summary>
        internal System.Windows.Forms.ContextMenu drawOrderMenu;
		internal System.Windows.Forms.MenuItem selectVariableMenuItem;
		/// <summary>
		/// A separator entry, because its Text is "-"; it has no click handler.
		/// </summary>
		internal System.Windows.Forms.MenuItem MenuItem1;
		internal System.Windows.Forms.MenuItem cutMenuItem;
        internal System.Windows.Forms.MenuItem copyMenuItem;
        private System.Windows.Forms.ToolTip tip;
        internal System.Windows.Forms.Button newLayerButton;
        internal System.Windows.Forms.Button renameButton;
        internal System.Windows.Forms.MenuItem pasteMenuItem;
        #endregion

        #region Variables
        /// <summary>
        /// The application whose QuarinoDocument the tree shows. It is set through App, which
        /// rebuilds the tree. The parent, delete, duplicate and paste handlers return at once
        /// unless it is an IQuarino.
        /// </summary>
        private IBaseApp					m_app;
		/// <summary>
		/// Client point of the last mouse press in the tree. MouseMove measures the drag distance
		/// from this point and takes the dragged node from under it, not from under the current
		/// pointer.
		/// </summary>
		private Point						m_downPos;
		/// <summary>
		/// Backing value of Editable. It starts as true, so the buttons, the context menu and
		/// dropping stay available until a host turns them off.
		/// </summary>
		private bool						m_editable					= true;
		/// <summary>
		/// While this is false, AfterSelect skips raising SelectedDrawOperationChanged. The
		/// SelectedDrawOperation setter and RefreshData() clear it around the selection changes
		/// they make, so listeners hear about user selections and not about internal reselection.
		/// </summary>
		private bool						m_raiseDrawOperationChanged	= true;
		#endregion

		#region Events
		/// <summary>
		/// Raised after a user selection, a drop, a hide, focus entering the tree, and from
		/// RefreshData(true). It carries plain EventArgs, so listeners read SelectedDrawOperation
		/// themselves.
		/// </summary>
		public event SelectedDrawOperationChangedEventHandler	SelectedDrawOperationChanged;
		/// <summary>
		/// Raised by the Select Variable menu item, with the selected node's text as the variable
		/// name.
		/// </summary>
		public event SelectVariableEventHandler					SelectVariable;
		/// <summary>
		/// Raised by the New Layer button. The control does not create the layer itself; handlers
		/// must do it and then refresh the tree.
		/// </summary>
		public event System.EventHandler						CreateNewLayer;
		/// <summary>
		/// Raised by the Rename button. The renaming is left to handlers, which can call
		/// RenameElement to update the node texts.
		/// </summary>
		public event System.EventHandler						RenameSelection;
		#endregion

		#region Element Clipboard
		/// <summary>
		/// Node remembered by Cut or Copy. Paste looks up the current node for its Tag again,
		/// because RefreshData replaces every TreeNode and this reference can go stale.
		/// </summary>
		private TreeNode						m_clipboardTreeNode			= null;
		/// <summary>
		/// True after Cut and false after Copy. When it is set, paste removes the original after
		/// inserting the copy and then clears the clipboard, so a cut pastes only once.
		/// </summary>
		private bool							m_removeClipboardDrawOperation	= false;
		#endregion

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first, because it creates the controls and gives them their
		/// designer texts; the localized texts below then replace those texts.
		/// </summary>
		public DrawOrderControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set language
			drawOrderLabel.Text				= Stickman.DRAW_ORDER;
		
			// Up is paired with MOVE_BACKWARD and Down with MOVE_FORWARD, which matches the undo
			// names used in upButton_Click and downButton_Click.
			tip.SetToolTip(this.upButton,Quarino.MOVE_BACKWARD);
			tip.SetToolTip(this.downButton,Quarino.MOVE_FORWARD);
			tip.SetToolTip(this.parentButton,Quarino.UNPARENT);
			tip.SetToolTip(this.duplicateButton,Quarino.CLONE);
			tip.SetToolTip(this.autoTransformCheckBox,Quarino.AUTO_TRANSFORM);
			// The delete button's tooltip is HIDE, the same text deleteButton_Click uses for its
			// undo entry.
			tip.SetToolTip(this.deleteButton,Quarino.HIDE);
			selectVariableMenuItem.Text		= Quarino.SELECT_VARIABLE;
			cutMenuItem.Text				= Common.CUT;
			copyMenuItem.Text				= Common.COPY;
			pasteMenuItem.Text				= Common.PASTE;
        }
		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
		    // Managed components are disposed only on an explicit Dispose call, not from a
		    // finalizer; the base class always gets the call.
		    if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
		    }
		    base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DrawOrderControl));
			this.drawOrderLabel = new System.Windows.Forms.Label();
			this.drawOrderTree = new System.Windows.Forms.TreeView();
			this.drawOrderMenu = new System.Windows.Forms.ContextMenu();
			this.selectVariableMenuItem = new System.Windows.Forms.MenuItem();
			this.MenuItem1 = new System.Windows.Forms.MenuItem();
			this.cutMenuItem = new System.Windows.Forms.MenuItem();
			this.copyMenuItem = new System.Windows.Forms.MenuItem();
			this.pasteMenuItem = new System.Windows.Forms.MenuItem();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.upButton = new System.Windows.Forms.Button();
			this.downButton = new System.Windows.Forms.Button();
			this.parentButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.duplicateButton = new System.Windows.Forms.Button();
			this.autoTransformCheckBox = new System.Windows.Forms.CheckBox();
			this.tip = new System.Windows.Forms.ToolTip(this.components);
			this.renameButton = new System.Windows.Forms.Button();
			this.newLayerButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// drawOrderLabel
			// 
			this.drawOrderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.drawOrderLabel.BackColor = System.Drawing.Color.Black;
			this.drawOrderLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.drawOrderLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.drawOrderLabel.ForeColor = System.Drawing.Color.White;
			this.drawOrderLabel.Location = new System.Drawing.Point(0, 0);
			this.drawOrderLabel.Name = "drawOrderLabel";
			this.drawOrderLabel.Size = new System.Drawing.Size(202, 16);
			this.drawOrderLabel.TabIndex = 0;
			this.drawOrderLabel.Text = "Draw Order";
			this.drawOrderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// drawOrderTree
			// 
			this.drawOrderTree.AllowDrop = true;
			this.drawOrderTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.drawOrderTree.BackColor = System.Drawing.Color.White;
			this.drawOrderTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.drawOrderTree.ContextMenu = this.drawOrderMenu;
			this.drawOrderTree.HideSelection = false;
			this.drawOrderTree.ImageList = this.images;
			this.drawOrderTree.Location = new System.Drawing.Point(8, 24);
			this.drawOrderTree.Name = "drawOrderTree";
			this.drawOrderTree.Size = new System.Drawing.Size(186, 80);
			this.drawOrderTree.TabIndex = 1;
			this.drawOrderTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DrawOrderTree_KeyDown);
			this.drawOrderTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.drawOrderTree_MouseDown);
			this.drawOrderTree.DragOver += new System.Windows.Forms.DragEventHandler(this.drawOrderTree_DragOver);
			this.drawOrderTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.drawOrderTree_AfterSelect);
			this.drawOrderTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.drawOrderTree_DragEnter);
			this.drawOrderTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.drawOrderTree_MouseMove);
			this.drawOrderTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.drawOrderTree_DragDrop);
			this.drawOrderTree.Enter += new System.EventHandler(this.drawOrderTree_Enter);
			// 
			// drawOrderMenu
			// 
			this.drawOrderMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.selectVariableMenuItem,
																						  this.MenuItem1,
																						  this.cutMenuItem,
																						  this.copyMenuItem,
																						  this.pasteMenuItem});
			// 
			// selectVariableMenuItem
			// 
			this.selectVariableMenuItem.Index = 0;
			this.selectVariableMenuItem.Text = "Select Variable";
			this.selectVariableMenuItem.Click += new System.EventHandler(this.selectVariableMenuItem_Click);
			// 
			// MenuItem1
			// 
			this.MenuItem1.Index = 1;
			this.MenuItem1.Text = "-";
			// 
			// cutMenuItem
			// 
			this.cutMenuItem.Index = 2;
			this.cutMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.cutMenuItem.Text = "Cut";
			this.cutMenuItem.Click += new System.EventHandler(this.cutMenuItem_Click);
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Index = 3;
			this.copyMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.copyMenuItem.Text = "Copy";
			this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
			// 
			// pasteMenuItem
			// 
			this.pasteMenuItem.Index = 4;
			this.pasteMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.pasteMenuItem.Text = "Paste";
			this.pasteMenuItem.Click += new System.EventHandler(this.pasteMenuItem_Click);
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// upButton
			// 
			this.upButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.upButton.BackColor = System.Drawing.SystemColors.Control;
			this.upButton.Enabled = false;
			this.upButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.upButton.Location = new System.Drawing.Point(8, 104);
			this.upButton.Name = "upButton";
			this.upButton.Size = new System.Drawing.Size(40, 23);
			this.upButton.TabIndex = 2;
			this.upButton.Text = "Up";
			this.tip.SetToolTip(this.upButton, "Move Backward");
			this.upButton.Click += new System.EventHandler(this.upButton_Click);
			// 
			// downButton
			// 
			this.downButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.downButton.BackColor = System.Drawing.SystemColors.Control;
			this.downButton.Enabled = false;
			this.downButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.downButton.Location = new System.Drawing.Point(48, 104);
			this.downButton.Name = "downButton";
			this.downButton.Size = new System.Drawing.Size(48, 23);
			this.downButton.TabIndex = 3;
			this.downButton.Text = "Down";
			this.tip.SetToolTip(this.downButton, "Move Forward");
			this.downButton.Click += new System.EventHandler(this.downButton_Click);
			// 
			// parentButton
			// 
			this.parentButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.parentButton.BackColor = System.Drawing.SystemColors.Control;
			this.parentButton.Enabled = false;
			this.parentButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.parentButton.Location = new System.Drawing.Point(8, 128);
			this.parentButton.Name = "parentButton";
			this.parentButton.Size = new System.Drawing.Size(88, 23);
			this.parentButton.TabIndex = 4;
			this.parentButton.Text = "Unparent";
			this.tip.SetToolTip(this.parentButton, "Unparent");
			this.parentButton.Click += new System.EventHandler(this.parentButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.deleteButton.BackColor = System.Drawing.SystemColors.Control;
			this.deleteButton.Enabled = false;
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.deleteButton.Location = new System.Drawing.Point(96, 104);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(96, 23);
			this.deleteButton.TabIndex = 5;
			this.deleteButton.Text = "Hide";
			this.tip.SetToolTip(this.deleteButton, "Hide");
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// duplicateButton
			// 
			this.duplicateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.duplicateButton.BackColor = System.Drawing.SystemColors.Control;
			this.duplicateButton.Enabled = false;
			this.duplicateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.duplicateButton.Location = new System.Drawing.Point(96, 128);
			this.duplicateButton.Name = "duplicateButton";
			this.duplicateButton.Size = new System.Drawing.Size(96, 23);
			this.duplicateButton.TabIndex = 6;
			this.duplicateButton.Text = "Clone";
			this.tip.SetToolTip(this.duplicateButton, "Clone");
			this.duplicateButton.Click += new System.EventHandler(this.duplicateButton_Click);
			// 
			// autoTransformCheckBox
			// 
			this.autoTransformCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.autoTransformCheckBox.Checked = true;
			this.autoTransformCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.autoTransformCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.autoTransformCheckBox.Location = new System.Drawing.Point(8, 176);
			this.autoTransformCheckBox.Name = "autoTransformCheckBox";
			this.autoTransformCheckBox.Size = new System.Drawing.Size(184, 24);
			this.autoTransformCheckBox.TabIndex = 7;
			this.autoTransformCheckBox.Text = "Auto Transform";
			this.tip.SetToolTip(this.autoTransformCheckBox, "Auto Transform");
			// 
			// renameButton
			// 
			this.renameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.renameButton.BackColor = System.Drawing.SystemColors.Control;
			this.renameButton.Enabled = false;
			this.renameButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.renameButton.Location = new System.Drawing.Point(96, 152);
			this.renameButton.Name = "renameButton";
			this.renameButton.Size = new System.Drawing.Size(96, 23);
			this.renameButton.TabIndex = 9;
			this.renameButton.Text = "Rename";
			this.tip.SetToolTip(this.renameButton, "Rename selection");
			this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
			// 
			// newLayerButton
			// 
			this.newLayerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.newLayerButton.BackColor = System.Drawing.SystemColors.Control;
			this.newLayerButton.Enabled = false;
			this.newLayerButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.newLayerButton.Location = new System.Drawing.Point(8, 152);
			this.newLayerButton.Name = "newLayerButton";
			this.newLayerButton.Size = new System.Drawing.Size(88, 23);
			this.newLayerButton.TabIndex = 8;
			this.newLayerButton.Text = "New Layer";
			this.tip.SetToolTip(this.newLayerButton, "Create a new matrix/layer");
			this.newLayerButton.Click += new System.EventHandler(this.newLayerButton_Click);
			// 
			// DrawOrderControl
			// 
			this.Controls.Add(this.renameButton);
			this.Controls.Add(this.newLayerButton);
			this.Controls.Add(this.autoTransformCheckBox);
			this.Controls.Add(this.duplicateButton);
			this.Controls.Add(this.deleteButton);
			this.Controls.Add(this.parentButton);
			this.Controls.Add(this.downButton);
			this.Controls.Add(this.upButton);
			this.Controls.Add(this.drawOrderTree);
			this.Controls.Add(this.drawOrderLabel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "DrawOrderControl";
			this.Size = new System.Drawing.Size(200, 200);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
        /// <summary>
        /// Returns the IDrawOperation stored in the selected node's Tag, or null when nothing is
        /// selected.
        /// </summary>
        public IDrawOperation SelectedDrawOperation {
            get {
                if (drawOrderTree.SelectedNode == null)
                    return null;
                else {
                    IDrawOperation result = (IDrawOperation)(drawOrderTree.SelectedNode.Tag);
                    return result;
                }
            }
            set {
                // Searches the current tree by reference first. If nothing is found for a non-null
                // value, for example an operation just added to the document, it rebuilds the tree
                // without raising the event and searches again. A null value clears the selection.
                TreeNode node = FindNode(value, drawOrderTree.Nodes);
                
                if (node == null && value != null) {
                    RefreshData(false);
                    node = FindNode(value, drawOrderTree.Nodes);
                }

                // Assigning SelectedNode fires AfterSelect. The flag is cleared around the
                // assignment so only the event is skipped; switch updates and RefreshButtons still
                // run.
                m_raiseDrawOperationChanged = false;
                drawOrderTree.SelectedNode = node;
                m_raiseDrawOperationChanged = true;
            }
        }

		/// <summary>
		/// Shows or hides the Clone button. A later Editable assignment overwrites this setting.
		/// </summary>
		public bool ShowDuplicate {
			get {
				return duplicateButton.Visible;
			} set {
				duplicateButton.Visible = value;
			}
		}

		/// <summary>
		/// Shows or hides the Unparent button. A later Editable assignment overwrites this setting.
		/// </summary>
		public bool ShowUnParent {
			get {
				return parentButton.Visible;
			} set {
				parentButton.Visible = value;
			}
		}

		/// <summary>
		/// Shows or hides the Hide button. A later Editable assignment overwrites this setting.
		/// </summary>
		public bool ShowDelete {
			get {
				return deleteButton.Visible;
			} set {
				deleteButton.Visible = value;
			}
		}

		/// <summary>
		/// The getter reports the Down button's colour. The setter paints five buttons; New Layer
		/// and Rename keep their own colour.
		/// </summary>
		public Color ButtonColor {
			get {
				return downButton.BackColor;
			} set {
				downButton.BackColor	= value;
				upButton.BackColor		= value;
				parentButton.BackColor	= value;
				duplicateButton.BackColor	= value;
				deleteButton.BackColor		= value;
			}
		}

		/// <summary>
		/// Turns every editing control on or off together, detaches or reattaches the context menu,
		/// and turns dropping on or off, so a read-only tree can still be browsed and selected.
		/// </summary>
		public bool Editable {
			get {
				return m_editable;
			} set {
				m_editable = value;
				upButton.Visible				= value;
				downButton.Visible				= value;
				parentButton.Visible			= value;
				duplicateButton.Visible			= value;
				autoTransformCheckBox.Visible	= value;
				deleteButton.Visible			= value;
                newLayerButton.Visible = value;
                renameButton.Visible = value;
				if (value) {
					drawOrderTree.ContextMenu = drawOrderMenu;
					// With the designer layout, an editable tree ends at the Up button: 104 − 24 =
					// 80 pixels high. A read-only tree grows down to the bottom of the now hidden
					// New Layer button: 152 + 23 − 24 = 151 pixels.
					drawOrderTree.Height = upButton.Top - drawOrderTree.Top;
				} else {
					drawOrderTree.ContextMenu = null;
					drawOrderTree.Height = newLayerButton.Top + newLayerButton.Height - drawOrderTree.Top;
				}
				drawOrderTree.AllowDrop = value;
			}
		}

        /// <summary>
        /// Exposes the live node collection. Changes made through it appear at once, but the next
        /// RefreshData discards them.
        /// </summary>
        public TreeNodeCollection Nodes {
            get {
                return this.drawOrderTree.Nodes;
            }
        }


        /// <summary>
        /// Setting the app rebuilds the tree and keeps the selection where possible. With a null
        /// app, RefreshData(bool) returns at once and the tree is left as it was.
        /// </summary>
        public IBaseApp App {
            get {
                return m_app;
            }
            set {
                m_app = value;
                this.RefreshData();
            }
        }
		#endregion 

		#region Public Methods
		/// <summary>
		/// Uses FindNodes, which matches on the operation's Tag rather than on the operation, so
		/// every node whose operation uses this variable shows the new name.
		/// </summary>
		public void RenameElement(IVariable element, string newName) {
			ArrayList found = this.FindNodes(element, null);
			foreach(System.Windows.Forms.TreeNode node in found) {
				node.Text = newName;
			}

			QuarinoDocument quarinoDocument = m_app.QuarinoDocument;
			quarinoDocument.DrawOrderManager.FindDrawOperations(element);
		}

		/// <summary>
		/// Appends a root-level node whose text and icon come from the operation's Tag, then
		/// selects it. The flag is not cleared here, so the selection raises
		/// SelectedDrawOperationChanged. BeginUpdate and EndUpdate batch the repaint.
		/// </summary>
		public void AddNewNode(IDrawOperation drawOperation) {
			System.Windows.Forms.TreeNode node = new TreeNode(drawOperation.Tag.Name);
			node.Tag = drawOperation;
			int imageIndex = GetImageIndex(drawOperation.Tag);
			node.ImageIndex = imageIndex;
			node.SelectedImageIndex = imageIndex;
			
			drawOrderTree.BeginUpdate();
			drawOrderTree.Nodes.Add(node);
			drawOrderTree.SelectedNode = node;
			drawOrderTree.EndUpdate();
		}

		/// <summary>
		/// Searches the whole tree from the root.
		/// </summary>
		public ArrayList FindNodes(object tag) {
			return FindNodes(tag, null);
		}

		/// <summary>
		/// Walks depth-first: each node is tested before its subtree, so matches come back in
		/// pre-order. For example, a variable used by a root operation and by one inside a group
		/// gives two nodes. Every Tag is cast to IDrawOperation, as FillTreeNode and AddNewNode
		/// store them.
		/// </summary>
		public ArrayList FindNodes(object tag, TreeNodeCollection nodes) {
			ArrayList foundNodes = new ArrayList();
			if (nodes == null) nodes = drawOrderTree.Nodes;

			foreach(System.Windows.Forms.TreeNode node in nodes) {
				IDrawOperation drawOperation = (IDrawOperation)node.Tag;
				if (object.ReferenceEquals(drawOperation.Tag, tag)) {
					foundNodes.Add(node);
				}

				ArrayList children = FindNodes(tag, node.Nodes);
				foreach(TreeNode child in children) {
					foundNodes.Add(child);
				}
			}

			return foundNodes;
		}

		/// <summary>
		/// Tests every node of a level before it descends, then searches each subtree in order. It
		/// returns the first node whose Tag is this same operation object, and null for no match or
		/// an empty collection.
		/// </summary>
		public TreeNode FindNode(IDrawOperation drawOperation, TreeNodeCollection nodes) {
			foreach(TreeNode node in nodes) {
				if (object.ReferenceEquals(node.Tag, drawOperation)) {
					return node;
				}
			}

			foreach(TreeNode node in nodes) {
				TreeNode child = FindNode(drawOperation, node.Nodes);
				if (child != null) return child;
			}

			return null;
		}

		/// <summary>
        /// <Returns> matrix which transforms elements in current node so that it matches the position in the
        /// global coordinate system by traversing the transform matrixes of its parents
        /// </Returns>
        /// </summary>
        public Matrix CurrentMatrix(out bool isAbsolute) {
            TreeNode node = drawOrderTree.SelectedNode;
            Matrix result = new Matrix();
            System.Collections.Stack absoluteTest = new Stack();
            isAbsolute = false;
            while (node != null) {
                // A node is tested as IAbsolute only when it is not a MatrixDrawOperation.
                if (node.Tag is MatrixDrawOperation) {
                    MatrixDrawOperation matrix = (MatrixDrawOperation)node.Tag;
                    absoluteTest.Push(matrix.Matrix.Matrix);
                }
                else if (node.Tag is IAbsolute) {
                    IAbsolute abs = (IAbsolute)node.Tag;
                    if (abs.Absolute) {
                        isAbsolute = true;
                        break;
                    }
                    isAbsolute = true;
                }
                node = node.Parent;
            }
            
            // Popping returns the outermost matrix first. For root matrix A > group > matrix B >
            // selected, the stack holds B then A, so Multiply gets A first and then B, with
            // Multiply's default order.
            while (absoluteTest.Count > 0 ) {
                Matrix pushed = (Matrix)absoluteTest.Pop();
                // A null matrix ends the product; any matrices still on the stack are not applied.
                if (pushed == null) { break; }
                result.Multiply(pushed);
            }            
            return result;
        }

        /// <summary>
        /// Keeps the selection across a full rebuild. The flag stays cleared while the old
        /// operation is reselected, so listeners are not notified. The buttons are then brought in
        /// line with whatever ended up selected.
        /// </summary>
        public void RefreshData() {
            this.m_raiseDrawOperationChanged = false;
            IDrawOperation currentOperation = this.SelectedDrawOperation;
            this.RefreshData(false);
            this.SelectedDrawOperation = currentOperation;
            this.m_raiseDrawOperationChanged = true;
            RefreshButtons();
        }

        /// <summary>
        /// Does nothing without an app. Otherwise it clears the selection and all nodes, then
        /// refills from the DrawOrderManager's top-level children inside a BeginUpdate/EndUpdate
        /// pair.
        /// </summary>
        public void RefreshData(bool raiseDrawOperationChanged) {            	
			if (m_app == null) return;
            QuarinoDocument doc = m_app.QuarinoDocument;
	
			drawOrderTree.BeginUpdate();
            drawOrderTree.SelectedNode = null;
			drawOrderTree.Nodes.Clear();

			if (doc.DrawOrderManager != null) {
				// When the control is visible, the fill goes through Control.Invoke, which runs
				// FillTreeNode on the thread that owns the control's handle and waits for it. A
				// hidden control is filled directly.
				if (this.Visible) {
					m_fillTree f = new m_fillTree(FillTreeNode);
					this.Invoke(f,new object[] {drawOrderTree.Nodes, doc.DrawOrderManager.GetChildren()});
				} else {
					FillTreeNode(drawOrderTree.Nodes, doc.DrawOrderManager.GetChildren());
				}
			}

			drawOrderTree.EndUpdate();
			// Only this argument decides whether the event fires; m_raiseDrawOperationChanged is
			// not consulted here.
			if (raiseDrawOperationChanged) {
				if (SelectedDrawOperationChanged != null) SelectedDrawOperationChanged(this, new System.EventArgs());
			}
        }

       	/// <summary>
       	/// Delegate with FillTreeNode's signature, needed to pass it to Invoke.
       	/// </summary>
       	private delegate void m_fillTree(TreeNodeCollection nodes, IDrawOperation[] ops);
		/// <summary>
		/// Adds one node per operation, with the text taken from Tag.Name. A ShapeDrawOperation
		/// shows the icon of its Shape instead of its Tag. A DrawOperationCollection gets its
		/// children filled recursively below its node. Every branch stores the operation in
		/// node.Tag, which FindNode and the click handlers rely on. For example, a group holding
		/// two shapes gives one node with two child nodes showing shape icons.
		/// </summary>
		private void FillTreeNode(TreeNodeCollection nodes, IDrawOperation[] ops) {
			foreach(IDrawOperation drawOperation in ops) {
				TreeNode node = nodes.Add(drawOperation.Tag.Name);
				node.ImageIndex = GetImageIndex(drawOperation.Tag);
				node.SelectedImageIndex = GetImageIndex(drawOperation.Tag);

				if (drawOperation is ShapeDrawOperation) {
					ShapeDrawOperation shapeDrawOperation	= (ShapeDrawOperation)drawOperation;
					int imageIndex = this.GetImageIndex(shapeDrawOperation.Shape);
					node.SelectedImageIndex = imageIndex;
					node.ImageIndex = imageIndex;
					node.Tag								= drawOperation;
				}	

				if (drawOperation is DrawOperationCollection) {
					DrawOperationCollection groupDrawOperation	= (DrawOperationCollection)drawOperation;
					node.Tag									= drawOperation;
					FillTreeNode(node.Nodes, groupDrawOperation.GetChildren());
				} else if (!(drawOperation is ShapeDrawOperation)) {	
					node.SelectedImageIndex						= GetImageIndex(drawOperation.Tag);
					node.ImageIndex								= GetImageIndex(drawOperation.Tag);
					node.Tag									= drawOperation;
				}
			}
		}

        /// <summary>
        /// The tests run in order and the first match wins, so a type that passes more than one
        /// test gets the earlier index. Anything unmatched, including null, gets 12. The results
        /// are positions in the images list.
        /// </summary>
        public int GetImageIndex(object element) {
            if (element is AbsoluteElement) {
                return 43;
            } else if (element is BitmapElement) {
                return 21;
            } else if (element is ColorTransformElement) {
                return 44;
            } else if (element is CurveBorderElement) {
                return 6;
            } else if (element is CurveElement) {
                return 5;
            } else if (element is DeformElement) {
                return 29;
            } else if (element is DesignElement) {
                return 26;
            } else if (element is EllipseBorderElement) {
                return 3;
            } else if (element is EllipseElement) {
                return 2;
            } else if (element is EmitterElement) {
                return 24;
            } else if (element is GrayScaleElement) {
                return 35;
            } else if (element is ImageElement) {
                return 32;
            } else if (element is JitterEffectElement) {
                return 42;
            } else if (element is LayerElement) {
                return 36;
            } else if (element is LineElement) {
                return 4;
            } else if (element is PointElement) {
                return 10;
            } else if (element is PolygonBorderElement) {
                return 8;
            } else if (element is PolygonElement) {
                return 7;
            } else if (element is RectangleBorderElement) {
                return 1;
            } else if (element is RectangleElement) {
                return 0;
            } else if (element is MatrixElement) {
                return 9;
            } else if (element is ClipElement) {
                return 11;
            } else if (element is GradientBrushElement) {
                return 34;
            } else if (element is OpenCurveElement) {
                return 13;
            } else if (element is RecursiveElement) {
                return 48;
            } else if (element is RevolveElement) {
                return 15;
            } else if (element is RepeatElement) {
                return 16;
            } else if (element is SkewElement) {
                return 31;
            } else if (element is SphereEffectElement) {
                return 40;
            } else if (element is StrokeElement) {
                return 25;
            } else if (element is SwirlEffectElement) {
                return 38;
            } else if (element is SwitchElement) {
                return 17;
            } else if (element is TagElement) {
                return 45;
            } else if (element is TagFilterElement) {
                return 46;
            } else if (element is TextElement) {
                return 28;
            } else if (element is TextBorderElement) {
                return 47;
            } else if (element is TimeWarpEffectElement) {
                return 41;
            } else if (element is UnderWaterEffectElement) {
                return 39;
            } else if (element is ViewElement) {
                return 27;
            } else if (element is VisibilityElement) {
                return 30;
            } else if (element is WaterEffectElement) {
                return 37;
            } else if (element is ZOrderElement) {
                return 33;
            } else {
                return 12;
            }
        }
		#endregion
        
		#region Interaction with the program
		/// <summary>
		/// When the new selection sits inside a switch, each SwitchDrawOperation ancestor is made
		/// to show the branch on the path to the selection. The change is recorded as one undoable
		/// entry, then the event is raised (unless suppressed) and the buttons are updated.
		/// </summary>
		private void drawOrderTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			IBaseApp app			= m_app;

			TreeNode node = drawOrderTree.SelectedNode;
			if (app is IQuarino) {
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.CHANGE_SWITCH);

				bool addedUndo = false;
				// The loop stops at a root-level node, because only a node with a parent can sit
				// inside a switch. For example, selecting the third child (index 2) of a switch
				// whose ShowIndex is 0 sets ShowIndex to 2.
				for(; node != null && node.Parent != null; node = node.Parent) {
					if (node.Parent.Tag is SwitchDrawOperation) {
						SwitchDrawOperation opSwitch = (SwitchDrawOperation)node.Parent.Tag;
						int originalIndex = opSwitch.Switch.ShowIndex;
						if (originalIndex!=node.Index) {
							// Copies taken before and after the change give ChangeVariableSubUndo
							// both states of the switch variable.
							IVariable oldVariable		= opSwitch.Switch.Copy();
							opSwitch.Switch.ShowIndex	= node.Index;
							IVariable newVariable		= opSwitch.Switch.Copy();
							undoAction.AddSubUndo(new ChangeVariableSubUndo(app, oldVariable, newVariable));
							addedUndo					= true;
						}
					}
				}
				
				// An undo entry is registered only when at least one switch actually changed, so a
				// plain selection adds nothing to the undo history.
				if (addedUndo) {
					IQuarino quarino	= (IQuarino)app;
					undoAction.AddSubAction(new RefreshGraphicsSubAction(quarino));
					quarino.AddUndo(undoAction);
				}
			}
			if (m_raiseDrawOperationChanged) {
				if (SelectedDrawOperationChanged != null) SelectedDrawOperationChanged(this, new System.EventArgs());
			}
			RefreshButtons();
		}

		/// <summary>
		/// Every selection-dependent button follows whether a node is selected; New Layer is always
		/// enabled.
		/// </summary>
		private void RefreshButtons() {
			bool selected = drawOrderTree.SelectedNode != null;
			upButton.Enabled		= selected;
			downButton.Enabled		= selected;
			parentButton.Enabled	= selected;
			deleteButton.Enabled	= selected;
			duplicateButton.Enabled	= selected;
            newLayerButton.Enabled = true;
            renameButton.Enabled = selected;
		}


		/// <summary>
		/// Keeps the press point, where a drag of the node under it starts.
		/// </summary>
		private void drawOrderTree_MouseDown(object sender, MouseEventArgs e) {
			// Recorded in client coordinates, the same space as GetNodeAt and the MouseMove
			// arguments.
			m_downPos = new Point(e.X, e.Y);
		}

		/// <summary>
		/// A drag starts only with the left button held, over a node that was under the press
		/// point, after moving more than 5 pixels. From (10,10), a move to (13,14) gives exactly 5
		/// and does not drag; (14,14) gives about 5.66 and does. The payload is the node's
		/// IDrawOperation.
		/// </summary>
		private void drawOrderTree_MouseMove(object sender, MouseEventArgs e) {
			TreeNode node = drawOrderTree.GetNodeAt(m_downPos.X, m_downPos.Y);
			if (e.Button==MouseButtons.Left && node != null) {
				float distance = (float)Math.Sqrt((e.X-m_downPos.X)*(e.X-m_downPos.X) + (e.Y-m_downPos.Y)*(e.Y-m_downPos.Y));
				if (distance>5 && node != null) {
					drawOrderTree.DoDragDrop(node.Tag, DragDropEffects.Move);
				}
			}
		}

		private void drawOrderTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			// Accepts provisionally; DragOver decides per node.
			e.Effect = DragDropEffects.Move;
			
		}

		private void drawOrderTree_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			// Only an IDrawOperation payload, read from the first data format, can drop. The
			// target must be a group node. It must not be the dragged operation itself, and when
			// the dragged operation is a group, the target must not lie in its subtree, since a
			// group cannot move into itself.
			if (e.Data.GetData(e.Data.GetFormats()[0]) is IDrawOperation) {
				Point p = drawOrderTree.PointToClient(new Point(e.X, e.Y));
				TreeNode node = drawOrderTree.GetNodeAt(p.X, p.Y);

				IDrawOperation original = (IDrawOperation)e.Data.GetData(e.Data.GetFormats()[0]);
				if (node != null && node.Tag is DrawOperationCollection) {		//must be in a group
					TreeNode originalNode	= FindNode(original, drawOrderTree.Nodes);
					bool sameNode			= object.ReferenceEquals(node.Tag, originalNode.Tag);

					if (
						sameNode ||			//node is the current drag node
						(
							original is DrawOperationCollection &&
							ContainsNode(originalNode.Nodes, node)
						)
					) {
						e.Effect = DragDropEffects.None;
					} else {
						e.Effect = DragDropEffects.Move;
					}
				} else {
					e.Effect = DragDropEffects.None;
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Searches the whole subtree by reference: first the direct children, then each child's
		/// subtree. It returns false for an empty collection.
		/// </summary>
		private bool ContainsNode(TreeNodeCollection nodes, TreeNode n) {
			foreach(TreeNode node in nodes) {
				if (object.ReferenceEquals(node, n)) {
					return true;
				}
			}

			foreach(TreeNode node in nodes) {
				if (ContainsNode(node.Nodes, n)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves the dragged operation to the end of the group it was dropped on. It records
		/// selection, transform, removal and insertion in one undo entry, then adds a node under
		/// the target without rebuilding the tree.
		/// </summary>
		private void drawOrderTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			QuarinoDocument doc	= m_app.QuarinoDocument;
			IDrawOperation operation = (IDrawOperation)e.Data.GetData(e.Data.GetFormats()[0]);
			TreeNode originalNode = FindNode(operation, drawOrderTree.Nodes);

			Point p = drawOrderTree.PointToClient(new Point(e.X, e.Y));
			TreeNode node = drawOrderTree.GetNodeAt(p.X, p.Y);
			// A drop on empty space, a drop of an operation not found in this tree, or a drop onto
			// the dragged node itself does nothing.
			if (node != null && originalNode != null && !object.ReferenceEquals(node.Tag, originalNode.Tag)) {
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.MOVE + " '" + originalNode.Text + "'");
				if (m_app is IQuarino) {
					undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, operation, null));
				}

				if (m_app is IQuarino) {
					undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, SelectedDrawOperation, null));
				}
				e.Effect = DragDropEffects.Move;

				doc.DrawOrderManager.PathOf(operation);
				// The old parent node is taken before removal, because removing the node detaches
				// it from its parent.
				TreeNode oldParent		= FindNode(operation, drawOrderTree.Nodes).Parent;
				Hashtable transformed	= new Hashtable();
				// Geometry is converted from the old ancestors' matrices into the target group's
				// matrices before the move, and the change is added to the same undo entry.
				if (autoTransformCheckBox.Checked) {
					TransformDrawOperation(operation, oldParent, node, undoAction, m_app, transformed);
				}

				doc.DrawOrderManager.PathOf((IDrawOperation)node.Tag);
				drawOrderTree.BeginUpdate();

				// A root-level operation is removed from the DrawOrderManager, and any other from
				// the group held by its parent node. The index goes into the sub-undo so the
				// operation can be put back where it was.
				if (originalNode.Parent == null) {
					undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, doc.DrawOrderManager, doc.DrawOrderManager.IndexOf(operation), operation, true));
					doc.DrawOrderManager.RemoveChild(operation);
					drawOrderTree.Nodes.Remove(originalNode);
				} else {
					DrawOperationCollection collection = (DrawOperationCollection)originalNode.Parent.Tag;
					undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, collection, collection.IndexOf(operation), operation, true));
					collection.RemoveChild(operation);
					originalNode.Parent.Nodes.Remove(originalNode);
				}

				// The target's Tag is cast to a group. DragOver gives Move only over group nodes,
				// and WinForms raises DragDrop only when the last effect was not None.
				DrawOperationCollection parentOperation = ((DrawOperationCollection)node.Tag);
				if (object.ReferenceEquals(parentOperation, operation)) {
					e.Effect = DragDropEffects.None;
					return;
				}

				drawOrderTree.EndUpdate();
				// AddChild appends, so the moved operation lands last in the target group.
				parentOperation.AddChild(operation);

				undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, doc, operation, true));

				if (oldParent != null) {
					doc.DrawOrderManager.PathOf((IDrawOperation)oldParent.Tag);
				}
				doc.DrawOrderManager.PathOf(operation);

				if (m_app is IQuarino) {
					IQuarino quarino	= (IQuarino)m_app;
					undoAction.AddSubUndo(new SelectDrawOperationSubUndo(quarino, null, SelectedDrawOperation));
					undoAction.AddSubUndo(new SelectVariableSubUndo(quarino, operation.Tag.Name, SelectedDrawOperation.Tag.Name, false));
					undoAction.AddSubAction(new RefreshToolSubAction(quarino));
					quarino.AddUndo(undoAction);
				}

				// Only the moved subtree is rebuilt under the target node, with FillTreeNode
				// supplying any children. The rest of the tree keeps its nodes and expansion
				// state, which a full RefreshData would discard.
				TreeNode childNode = new TreeNode(operation.Tag.Name);
				childNode.Tag = operation;
				childNode.ImageIndex = GetImageIndex(operation.Tag);
				childNode.SelectedImageIndex = GetImageIndex(operation.Tag);
				
				node.Nodes.Add(childNode);

				if (operation is DrawOperationCollection) {
					FillTreeNode(childNode.Nodes, ((DrawOperationCollection)operation).GetChildren());
				}

				// Raised whatever the suppress flag says, since the drop is a user action.
				if (SelectedDrawOperationChanged != null) {
					SelectedDrawOperationChanged(this, new System.EventArgs());
				}
			} else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Re-expresses the matrix in the new parent's frame. It takes the matrix's offset and the
		/// images of the unit x and y axes, carries them out to document coordinates through the
		/// old ancestors, and carries them in through the new ones. It then solves for Rotate,
		/// Shear and Scale so the matrix maps its axes onto the resulting vectors.
		/// </summary>
		public static void MoveMatrix(TreeNode parent, TreeNode newParent, MatrixElement matrix) {
			PointF offset		= matrix.Offset;
			PointF vectorX		= matrix.VectorToParent(new PointF(1, 0));
			PointF vectorY		= matrix.VectorToParent(new PointF(0, 1));

			// Goes outward from the old parent node to the root, so the innermost ancestor matrix
			// is applied first.
			while(parent != null) {
				if (parent.Tag is MatrixDrawOperation) {
					MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parent.Tag;
					offset					= matrixDrawOperation.Matrix.PointToParent(offset);
					vectorX					= matrixDrawOperation.Matrix.VectorToParent(vectorX);
					vectorY					= matrixDrawOperation.Matrix.VectorToParent(vectorY);
				}
				parent = parent.Parent;
			}

			// Pushing while walking up leaves the root-most matrix on top. For root A > B > new
			// parent, the pushes go B, A and the pops go A, B, so PointToChild and VectorToChild
			// run from the outside in.
			Stack parents = new Stack();
			while(newParent != null) {
				if (newParent.Tag is MatrixDrawOperation) {
					parents.Push(newParent.Tag);
				}
				newParent = newParent.Parent;
			}

			while(parents.Count > 0) {
				MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parents.Pop();
				offset					= matrixDrawOperation.Matrix.PointToChild(offset);
				vectorX					= matrixDrawOperation.Matrix.VectorToChild(vectorX);
				vectorY					= matrixDrawOperation.Matrix.VectorToChild(vectorY);
			}

			PointF ychild = vectorY;
			// Rotation is taken from the x axis. Shear and Scale are reset so the VectorToChild
			// calls that follow measure the axes against the rotation alone.
			matrix.Offset = offset;
			float angle0 = Vecmath.Angle(vectorX);
			float angle1 = Vecmath.Angle(vectorY);
			// When the two angles differ by at least this threshold, 2π is added to the smaller
			// one, which brings them onto the same turn before angle0 becomes the rotation.
			if (angle1-angle0 >= 3.1315927410125735) angle0 += 2*(float)Math.PI;
			if (angle0-angle1 >= 3.1315927410125735) angle1 += 2*(float)Math.PI;
			matrix.Rotate = angle0;
			matrix.Shear = new PointF(0, 0);
			matrix.Scale = new PointF(1, 1);

			ychild		= vectorY;
			vectorX		= matrix.VectorToChild(vectorX);
			vectorY		= matrix.VectorToChild(vectorY);
			float shear = 0;
			// The first shear estimate is y/x of the x axis, for example (2, 0.5) gives 0.25. When
			// the x axis's x part is below 0.00001 in magnitude, y/x of the y axis is used
			// instead, so the code does not divide by that near-zero value.
			if (Math.Abs(vectorX.X) < 0.00001f) {
				shear = 1/ vectorY.X*vectorY.Y;
			} else {
				shear = 1/ vectorX.X*vectorX.Y;
			}

		
			matrix.Shear = new PointF(shear, shear);
			// Scale is the signed length of each axis, so a flipped axis gives a negative factor.
			// An x axis of (−2, 0) has sign −1 and length 2, so Scale.X becomes −2.
			int sign1 = Math.Sign(vectorX.X);
			int sign2 = Math.Sign(vectorY.Y);
			float length1 = Vecmath.Length(vectorX);
			float length2 = Vecmath.Length(vectorY);
			matrix.Scale = new PointF(sign1 * length1, sign2 * length2);
			// The y axis is measured again under the new shear and scale. Scale.Y is multiplied by
			// its remaining y part, and its remaining x part, times Scale.X/Scale.Y, is added to
			// Shear.X; Shear.Y keeps the first estimate.
			vectorY = matrix.VectorToChild(ychild);
			matrix.Scale = new PointF(matrix.Scale.X, matrix.Scale.Y * (vectorY.Y));
			vectorY = matrix.VectorToChild(ychild);

			matrix.Shear = new PointF(matrix.Shear.X + vectorY.X/matrix.Scale.Y * matrix.Scale.X, matrix.Shear.Y);
		}

		/// <summary>
		/// Same outward-then-inward walk as MoveMatrix, applied to a single position, which is then
		/// written back to the point.
		/// </summary>
		public static void MovePoint(TreeNode parent, TreeNode newParent, PointElement point) {
			PointF position			= point.Pos;

			while(parent != null) {
				if (parent.Tag is MatrixDrawOperation) {
					MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parent.Tag;
					position					= matrixDrawOperation.Matrix.PointToParent(position);
				}
				parent = parent.Parent;
			}

			Stack parents = new Stack();
			while(newParent != null) {
				if (newParent.Tag is MatrixDrawOperation) {
					parents.Push(newParent.Tag);
				}
				newParent = newParent.Parent;
			}

			while(parents.Count > 0) {
				MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parents.Pop();
				position				= matrixDrawOperation.Matrix.PointToChild(position);
			}

			point.Pos = position;
		}

		/// <summary>
		/// Carries both endpoints through the same walk and writes them back to the line.
		/// </summary>
		public static void MoveLine(TreeNode parent, TreeNode newParent, ILine line) {
			PointF from	= line.FromPoint;
			PointF to	= line.ToPoint;

			while(parent != null) {
				if (parent.Tag is MatrixDrawOperation) {
					MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parent.Tag;
					from			= matrixDrawOperation.Matrix.PointToParent(from);
					to				= matrixDrawOperation.Matrix.PointToParent(to);
				}
				parent = parent.Parent;
			}

			Stack parents = new Stack();
			while(newParent != null) {
				if (newParent.Tag is MatrixDrawOperation) {
					parents.Push(newParent.Tag);
				}
				newParent = newParent.Parent;
			}

			while(parents.Count > 0) {
				MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parents.Pop();
				from					= matrixDrawOperation.Matrix.PointToChild(from);
				to						= matrixDrawOperation.Matrix.PointToChild(to);
			}

			line.FromPoint	= from;
			line.ToPoint	= to;
		}

		/// <summary>
		/// Converts each point on its own. Both ancestor chains are walked again and a fresh stack
		/// is built for every point, so the cost grows with the point count times the tree depth.
		/// The results go into a new PointCollection built from the input's points, which the
		/// caller assigns.
		/// </summary>
		public static PointCollection MovePointCollection(TreeNode parent, TreeNode newParent, PointCollection points) {
			PointCollection result = new PointCollection(points.GetPoints());
			for(int i = 0; i < points.Count; i++) {
				TreeNode parentNode			= parent;
				TreeNode newParentNode		= newParent;
				PointF position				= points[i];

				while(parentNode != null) {
					if (parentNode.Tag is MatrixDrawOperation) {
						MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parentNode.Tag;
						position					= matrixDrawOperation.Matrix.PointToParent(position);
					}
					parentNode = parentNode.Parent;
				}

				Stack parents = new Stack();
				while(newParentNode != null) {
					if (newParentNode.Tag is MatrixDrawOperation) {
						parents.Push(newParentNode.Tag);
					}
					newParentNode = newParentNode.Parent;
				}

				while(parents.Count > 0) {
					MatrixDrawOperation matrixDrawOperation = (MatrixDrawOperation)parents.Pop();
					position				= matrixDrawOperation.Matrix.PointToChild(position);
				}

				result[i]					= position;
			}
			return result;
		}

		/// <summary>
		/// Moves the selected operation one place toward the start of its collection. The first
		/// child (index 0) does nothing. For example, index 2 is removed and reinserted at 1. The
		/// tree is then rebuilt and the moved operation reselected.
		/// </summary>
		private void upButton_Click(object sender, System.EventArgs e) {
			QuarinoDocument doc	= this.m_app.QuarinoDocument;
			if (drawOrderTree.SelectedNode != null) {
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.MOVE_BACKWARD + " '" + drawOrderTree.SelectedNode.Text + "'");
				if (m_app is IQuarino) {
					undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, SelectedDrawOperation, null));
				}
				TreeNode node	= drawOrderTree.SelectedNode.Parent;
				int index		= drawOrderTree.SelectedNode.Index;
				if (index != 0) {
					IDrawOperation operation = (IDrawOperation)drawOrderTree.SelectedNode.Tag;
					if (node == null) {
						undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, doc.DrawOrderManager, doc.DrawOrderManager.IndexOf(operation), operation, false));
						doc.DrawOrderManager.RemoveChild(operation);
						doc.DrawOrderManager.Insert(index-1, operation);
						undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, doc, operation, false));
					} else {
						DrawOperationCollection collection = (DrawOperationCollection)drawOrderTree.SelectedNode.Parent.Tag;
						undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, collection, collection.IndexOf(operation), operation, false));
						collection.RemoveChild(operation);
						collection.Insert(index-1, operation);
						undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, doc, operation, false));
					}
					
					if (m_app is IQuarino) {
						IQuarino quarino = (IQuarino)m_app;
						undoAction.AddSubAction(new RefreshDrawOrderSubAction(quarino));
						// Graphics are redrawn now, and the refresh sub-actions are stored in the
						// same undo entry.
						quarino.RefreshGraphics();
						undoAction.AddSubAction(new RefreshGraphicsSubAction(quarino));
						quarino.AddUndo(undoAction);
					}
					
					RefreshData();
					// The flag is true again after RefreshData(), so this reselection raises
					// SelectedDrawOperationChanged.
					drawOrderTree.SelectedNode = FindNode(operation, drawOrderTree.Nodes);
					if (m_app is IQuarino) {
						undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, null, SelectedDrawOperation));
					}
					drawOrderTree.Focus();
				}
			}
		}

		/// <summary>
		/// Moves the selected operation one place toward the end of its collection. The last child
		/// does nothing. The length comes from the DrawOrderManager for root nodes and from the
		/// parent group otherwise.
		/// </summary>
		private void downButton_Click(object sender, System.EventArgs e) {
			QuarinoDocument doc	= this.m_app.QuarinoDocument;
			if (drawOrderTree.SelectedNode != null) {
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.MOVE_FORWARD + " '" + drawOrderTree.SelectedNode.Text + "'");
				if (m_app is IQuarino) {
					undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, SelectedDrawOperation, null));
				}
				TreeNode node	= drawOrderTree.SelectedNode.Parent;
				int index		= drawOrderTree.SelectedNode.Index;
				int count;
				if (node == null) {
					count = doc.DrawOrderManager.Count;
				} else {
					count		= ((DrawOperationCollection)drawOrderTree.SelectedNode.Parent.Tag).Count;
				}
				if (index != count-1) {
					IDrawOperation operation = (IDrawOperation)drawOrderTree.SelectedNode.Tag;
					doc.DrawOrderManager.PathOf((IDrawOperation)drawOrderTree.SelectedNode.Tag);

					if (node == null) {
						undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, doc.DrawOrderManager, doc.DrawOrderManager.IndexOf(operation), operation, false));
						// Insert runs after RemoveChild, on the shorter list. For [A,B,C] moving A
						// (index 0), removal leaves [B,C] and Insert at 1 gives [B,A,C].
						doc.DrawOrderManager.RemoveChild(operation);
						doc.DrawOrderManager.Insert(index+1, operation);
						undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, doc, operation, false));
					} else {
						DrawOperationCollection collection = (DrawOperationCollection)drawOrderTree.SelectedNode.Parent.Tag;
						undoAction.AddSubUndo(new RemoveDrawOperationSubUndo(m_app, doc, collection, collection.IndexOf(operation), operation, false));
						collection.RemoveChild(operation);
						collection.Insert(index+1, operation);
						undoAction.AddSubUndo(new AddDrawOperationSubUndo(m_app, doc, operation, false));
					}

					if (m_app is IQuarino) {
						IQuarino quarino = (IQuarino)m_app;
						undoAction.AddSubAction(new RefreshDrawOrderSubAction(quarino));
						quarino.RefreshGraphics();
						undoAction.AddSubAction(new RefreshGraphicsSubAction(quarino));
						quarino.AddUndo(undoAction);
					}
					
					RefreshData();
					drawOrderTree.SelectedNode = FindNode(operation, drawOrderTree.Nodes);
					if (m_app is IQuarino) {
						undoAction.AddSubUndo(new SelectDrawOperationSubUndo((IQuarino)m_app, null, SelectedDrawOperation));
					}
					drawOrderTree.Focus();
				}
			}
		}

		/// <summary>
		/// Lifts the selected operation out of its group. A copy is inserted into the group's own
		/// parent just after the group, and the original is removed. For example, a child of group
		/// G at root index 3 becomes root item 4. Root-level selections do nothing.
		/// </summary>
		private void parentButton_Click(object sender, System.EventArgs e) {
			if (!(this.m_app is IQuarino)) return;
			IQuarino		quarino	= (IQuarino)this.m_app;
            QuarinoDocument doc		= this.m_app.QuarinoDocument;
				

			if (drawOrderTree.SelectedNode != null) {
				TreeNode node = drawOrderTree.SelectedNode.Parent;
				if (node != null) {
					UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.UNPARENT + " '" + drawOrderTree.SelectedNode.Text + "'");
					QuarinoHelper helper	= new QuarinoHelper(quarino, undoAction);

					IDrawOperation operation	= (IDrawOperation)drawOrderTree.SelectedNode.Tag;
					IDrawOperation copy			= operation.Copy(doc.Calculator);
					DrawOperationCollection parent = (DrawOperationCollection)node.Tag;
					helper.SelectDrawOperation(null);
					helper.RemoveDrawOperation(operation);

					// The grandparent collection comes from the model through GetParent, not from
					// the tree.
					DrawOperationCollection realParent	= doc.DrawOrderManager.GetParent((IDrawOperation)node.Tag);
					int index				= realParent.IndexOf((IDrawOperation)node.Tag);
					helper.AddDrawOperation(copy, realParent, index+1);	

					Hashtable transformed	= new Hashtable();
					if (autoTransformCheckBox.Checked) {
						// The conversion runs from the former group's node to that node's parent.
						// When the group sat at root level, the new parent is null, so only the
						// old chain's matrices are applied.
						TransformDrawOperation(copy, node, node.Parent, undoAction, m_app, transformed);
					}
					
					helper.SelectDrawOperation(copy);
					helper.Refresh();

					quarino.AddUndo(undoAction);
					drawOrderTree.Focus();
				}
			}
		}

		/// <summary>
		/// Converts an operation's geometry from originalParent's frame to newParent's frame and
		/// records a ChangeVariableSubUndo for each element it changes. Matrix elements, points,
		/// curves and lines are handled, and groups recurse. Any other shape is left unchanged with
		/// no undo entry.
		/// </summary>
		public static void TransformDrawOperation(IDrawOperation drawoperation, TreeNode originalParent, TreeNode newParent, UndoSubUndoListAction undoAction, IBaseApp app, Hashtable transformed) {
			// The set is keyed by the element in Tag, so an element reached twice, for example one
			// shared by several operations, is moved only once.
			if (transformed.Contains(drawoperation.Tag)) return;

			transformed[drawoperation.Tag] = true;

			if (drawoperation is MatrixDrawOperation) {
				IVariable oldElement = drawoperation.Tag.Copy();
				MoveMatrix(originalParent, newParent, ((MatrixDrawOperation)drawoperation).Matrix);						 
				IVariable newElement = drawoperation.Tag.Copy();
				undoAction.AddSubUndo(new ChangeVariableSubUndo(app, oldElement, newElement));
			} else if (drawoperation is ShapeDrawOperation) {
				IVariable oldElement = drawoperation.Tag.Copy();
				bool transform = false;
				// Points are tested first, then ICurve, then ILine, so an element that fits more
				// than one test takes the first.
				if (drawoperation.Tag is PointElement) {
					MovePoint(originalParent, newParent, (PointElement)drawoperation.Tag);
					transform = true;
				} else if (drawoperation.Tag is ICurve) {
					ICurve curve = ((ICurve)drawoperation.Tag);
					curve.Points = MovePointCollection(originalParent, newParent, ((ICurve)drawoperation.Tag).Points);
					transform = true;
				} else if (drawoperation.Tag is ILine) {
					ILine line = (ILine)drawoperation.Tag;
					MoveLine(originalParent, newParent, line);
					transform = true;
				}
				if (transform) {
					IVariable newElement = drawoperation.Tag.Copy();
					undoAction.AddSubUndo(new ChangeVariableSubUndo(app, oldElement, newElement));
				}
			} else if (drawoperation is DrawOperationCollection) {//so may not be absolute
				// Children are converted with the same two parent nodes. A group that implements
				// IAbsolute is skipped along with everything inside it.
				if (!(drawoperation is IAbsolute)) {
					IDrawOperation[] children = ((DrawOperationCollection)drawoperation).GetChildren();
					foreach(IDrawOperation child in children) {
						TransformDrawOperation(child, originalParent, newParent, undoAction, app, transformed);
					}
				}
			}
		}

		/// <summary>
		/// Removes the selected operation from its parent collection through the helper, rebuilds
		/// the tree, and selects the parent when that collection is itself a draw operation.
		/// Everything goes into one undo entry, and the event is raised afterwards.
		/// </summary>
		private void deleteButton_Click(object sender, System.EventArgs e) {
			if (!(this.m_app is IQuarino)) return;
			QuarinoDocument doc	= this.m_app.QuarinoDocument;
			if (drawOrderTree.SelectedNode != null) {
				IQuarino quarino = (IQuarino)this.m_app;
				IDrawOperation operation		= (IDrawOperation)drawOrderTree.SelectedNode.Tag;
                DrawOperationCollection parent	= doc.DrawOrderManager.GetParent(operation);
				int index						= parent.IndexOf(operation);

				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.HIDE + " '" + operation.Tag.Name + "'");
				QuarinoHelper helper			= new QuarinoHelper(quarino, undoAction);
				
				helper.SelectDrawOperation(null);
				helper.RemoveDrawOperation(operation);
				RefreshData();

				if (parent is IDrawOperation) {	
					helper.SelectDrawOperation((IDrawOperation)parent);
				}
				helper.Refresh();
				quarino.AddUndo(undoAction);
                if (SelectedDrawOperationChanged != null) SelectedDrawOperationChanged(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Inserts a copy of the selected operation directly after it in the same parent
		/// collection, selects the copy, and registers the change as one undo entry. With nothing
		/// selected it does nothing.
		/// </summary>
		private void duplicateButton_Click(object sender, System.EventArgs e) {
			if (!(this.m_app is IQuarino)) return;
			QuarinoDocument doc = m_app.QuarinoDocument;

			IDrawOperation operation = this.SelectedDrawOperation;
			if (operation != null) {
				IQuarino quarino = (IQuarino)this.m_app;
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Quarino.DUPLICATE + " '" + operation.Tag.Name + "'");
				QuarinoHelper helper		= new QuarinoHelper(quarino, undoAction);

                DrawOperationCollection parent = doc.DrawOrderManager.GetParent(operation);
				IDrawOperation copy	= operation.Copy(doc.Calculator);
				helper.AddDrawOperation(copy, parent, parent.IndexOf(operation) + 1);
				helper.SelectDrawOperation(copy);
				helper.Refresh();
				quarino.AddUndo(undoAction);
			}
		}

		//our events
		public class SelectVariableEventArgs {
			string m_name;
			public string Name {
				get { return m_name; }
			}

			public SelectVariableEventArgs(string name) {
				m_name = name;
			}
		}

        /// <summary>
        /// Read-only data for a duplicate: the paths of the original and the copy, the insert
        /// position and a variable name, all fixed by the constructor.
        /// </summary>
        public class DuplicateDrawOperationEventArgs : EventArgs {
            string m_duplicatePath, m_originalPath, m_variable;
            int m_insertIndex;

            public string Variable {
                get {
                    return m_variable;
                }
            }

            public string DuplicatePath {
                get {
                    return m_duplicatePath;
                }
            }

            public string OriginalPath {
                get {
                    return m_originalPath;
                }
            }

            public int InsertIndex {
                get {
                    return m_insertIndex;
                }
            }

            public DuplicateDrawOperationEventArgs(string originalPath, string duplicatePath, int insertIndex, string variable) {
                m_originalPath = originalPath;
                m_duplicatePath = duplicatePath;
                m_insertIndex = insertIndex;
                m_variable = variable;
            }            
        }

        /// <summary>
        /// Carries the path of an operation moved forward.
        /// </summary>
        public class MoveForwardEventArgs : EventArgs {
            string m_path;

            public string Path {
                get {
                    return m_path;
                }
            }

            public MoveForwardEventArgs(string path) {
                m_path = path;
            }
        }

        /// <summary>
        /// Carries the path of an operation moved backward.
        /// </summary>
        public class MoveBackwardEventArgs : EventArgs {
            string m_path;

            public string Path {
                get {
                    return m_path;
                }
            }

            public MoveBackwardEventArgs(string path) {
                m_path = path;
            }
        }

        /// <summary>
        /// Read-only description of a move: old and new paths and parent paths, whether auto
        /// transform applied, and whether the original is removed.
        /// </summary>
        public class MoveEventArgs : EventArgs {
            String m_oldPath, m_oldParentPath, m_newPath, m_newParentPath;
            bool m_autoTransform, m_removeOriginal;

            public bool RemoveOriginal {
                get {
                    return m_removeOriginal;
                }
            }

            public string OldPath {
                get {
                    return m_oldPath;
                }
            }

            public string OldParentPath {
                get {
                    return m_oldParentPath;
                }
            }

            public string NewPath {
                get {
                    return m_newPath;
                }
            }

            public string NewParentPath {
                get {
                    return m_newParentPath;
                }
            }

            public bool AutoTransform {
                get {
                    return m_autoTransform;
                }
            }

            public MoveEventArgs(string oldPath, string newPath, bool autoTransform, string oldParentPath, string newParentPath, bool removeOriginal) {
                m_oldPath = oldPath;
                m_newPath = newPath;
                m_autoTransform = autoTransform;
                m_oldParentPath = oldParentPath;
                m_newParentPath = newParentPath;
                m_removeOriginal = removeOriginal;
            }
        }

		/// <summary>
		/// Carries the path and variable name of a deleted operation.
		/// </summary>
		public class DeleteEventArgs {
            private String m_path, m_variableName;
            
            public string Path {
                get {
                    return m_path;
                }
            }

            public string VariableName {
                get {
                    return m_variableName;
                }
            }

            public DeleteEventArgs(String path, String variableName) {
                m_path = path;
                m_variableName = variableName;
            }
		}
		public delegate void SelectVariableEventHandler(object sender, SelectVariableEventArgs evt);
        public delegate void DuplicatedEventHandler(object sender, DuplicateDrawOperationEventArgs evt);
		public delegate void DeletedEventHandler(object sender, DeleteEventArgs evt);
		/// <summary>
		/// Signature of SelectedDrawOperationChanged, with plain EventArgs.
		/// </summary>
		public delegate void SelectedDrawOperationChangedEventHandler(object sender, System.EventArgs evt);
		public delegate void UndoActionEventHandler(object sender, UndoActionEventArgs evt);

		/// <summary>
		/// Sends Ctrl+X, Ctrl+C and Ctrl+V to the menu items' click handlers, so the shortcuts work
		/// while the tree has focus. Ctrl+V is passed on only when something has been cut or
		/// copied.
		/// </summary>
		private void DrawOrderTree_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.Control && e.KeyCode == Keys.X) {		//detect cut
				cutMenuItem.PerformClick();
				e.Handled = true;
			} else if (e.Control && e.KeyCode == Keys.C) {
				copyMenuItem.PerformClick();
				e.Handled = true;
			} else if (e.Control && e.KeyCode == Keys.V && m_clipboardTreeNode != null) {
				pasteMenuItem.PerformClick();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Does nothing without a selection or without subscribers.
		/// </summary>
		private void selectVariableMenuItem_Click(object sender, System.EventArgs e) {
			if (drawOrderTree.SelectedNode != null) {
				TreeNode node = drawOrderTree.SelectedNode;
				if (SelectVariable != null) {
					SelectVariable(this, new SelectVariableEventArgs(node.Text));
				}
			}
		}

		/// <summary>
		/// Only remembers the node; the operation stays in place until paste removes it. With no
		/// selection, the clipboard is cleared.
		/// </summary>
		private void cutMenuItem_Click(object sender, System.EventArgs e) {
			if (drawOrderTree.SelectedNode != null) {
				m_clipboardTreeNode = drawOrderTree.SelectedNode;
				m_removeClipboardDrawOperation = true;
			} else {
				m_clipboardTreeNode = null;
				m_removeClipboardDrawOperation = false;
			}
		}

		/// <summary>
		/// Remembers the node without marking it for removal, so it can be pasted any number of
		/// times. With no selection, the clipboard is cleared.
		/// </summary>
		private void copyMenuItem_Click(object sender, System.EventArgs e) {
			if (drawOrderTree.SelectedNode != null) {
				m_clipboardTreeNode = drawOrderTree.SelectedNode;
			} else {
				m_clipboardTreeNode = null;
			}
			m_removeClipboardDrawOperation = false;
		}

		/// <summary>
		/// Inserts a copy of the clipboard operation before, after or inside the selected node, as
		/// chosen in PasteDrawOrderForm. For a cut it then removes the original, so the paste acts
		/// as a move. Everything goes into one undo entry.
		/// </summary>
		private void pasteMenuItem_Click(object sender, System.EventArgs e) {
			if (!(m_app is IQuarino)) return;
			IQuarino		quarino	= (IQuarino)this.m_app;
            QuarinoDocument doc	    = this.m_app.QuarinoDocument;

			PasteDrawOrderForm pasteForm = new PasteDrawOrderForm();
			TreeNode selectedDrawOperationNode = drawOrderTree.SelectedNode;

			// Pasting onto the clipboard node itself does nothing. The clipboard node is then
			// looked up again by its operation, because a rebuild since Cut or Copy may have
			// replaced it; if that operation is gone, paste stops.
			if (m_clipboardTreeNode == null || object.ReferenceEquals(selectedDrawOperationNode, m_clipboardTreeNode)) return;
			m_clipboardTreeNode = FindNode((IDrawOperation)m_clipboardTreeNode.Tag, drawOrderTree.Nodes);
			if (m_clipboardTreeNode == null) return;
			if (selectedDrawOperationNode == null) return;

			// When the selection is not a group, only Insert After and Insert Before are offered.
			if (!(selectedDrawOperationNode.Tag is DrawOperationCollection))
				pasteForm.AllowedOperations = new PasteDrawOrderForm.PASTE_OPERATION[] {
																						   PasteDrawOrderForm.PASTE_OPERATION.INSERT_AFTER,
																						   PasteDrawOrderForm.PASTE_OPERATION.INSERT_BEFORE
																					   };

			if (pasteForm.ShowDialog() == DialogResult.OK) {
				PasteDrawOrderForm.PASTE_OPERATION operation	= pasteForm.SelectedOperation;

				IDrawOperation selectedDrawOperation			= (IDrawOperation)selectedDrawOperationNode.Tag;
				UndoSubUndoListAction undoAction				= new UndoSubUndoListAction(Common.PASTE + " '" + m_clipboardTreeNode.Text + "'");
				QuarinoHelper helper							= new QuarinoHelper(quarino, undoAction);

				IDrawOperation clipboardDrawOperation			= (IDrawOperation)m_clipboardTreeNode.Tag;
				doc.DrawOrderManager.PathOf(clipboardDrawOperation);
				TreeNode pasteParent							= selectedDrawOperationNode.Parent;

				if (operation == PasteDrawOrderForm.PASTE_OPERATION.INSERT_INSIDE) {
					pasteParent									= selectedDrawOperationNode;
				}

				DrawOperationCollection parent;
				// Inside pastes go into the selected group. Otherwise the copy goes into the
				// selection's parent group, or into the DrawOrderManager for a root-level
				// selection.
				if (operation == PasteDrawOrderForm.PASTE_OPERATION.INSERT_INSIDE) {
					parent									= (DrawOperationCollection)selectedDrawOperationNode.Tag;
				} else if (pasteParent == null) {
					parent									= doc.DrawOrderManager;
				} else {
					parent									= (DrawOperationCollection)(pasteParent.Tag);
				}
				int index							= parent.IndexOf(selectedDrawOperation);

				IDrawOperation copiedDrawOperation	= clipboardDrawOperation.Copy(doc.Calculator);
				if (!object.ReferenceEquals(parent, doc.DrawOrderManager))
					doc.DrawOrderManager.PathOf((IDrawOperation)parent);
				// After uses the selection's index + 1 and Before uses its index. Inside passes −1
				// together with the group.
				if (operation == PasteDrawOrderForm.PASTE_OPERATION.INSERT_AFTER) {
					helper.AddDrawOperation(copiedDrawOperation, parent, index+1);
				} else if (operation == PasteDrawOrderForm.PASTE_OPERATION.INSERT_BEFORE) {
					helper.AddDrawOperation(copiedDrawOperation, parent, index);
				} else if (operation == PasteDrawOrderForm.PASTE_OPERATION.INSERT_INSIDE && selectedDrawOperationNode.Tag is DrawOperationCollection) {
					helper.AddDrawOperation(copiedDrawOperation, parent, -1);
				}

				// The original is removed only after the copy has been inserted, and it goes into
				// the same undo entry.
				if (m_removeClipboardDrawOperation) {
					TreeNode originalParent = m_clipboardTreeNode.Parent;
					if (autoTransformCheckBox.Checked) {
						Hashtable transformed	= new Hashtable();	//used to check for duplicates
						TransformDrawOperation(clipboardDrawOperation, originalParent, pasteParent, undoAction, m_app, transformed);
					}
					helper.RemoveDrawOperation(clipboardDrawOperation);
				}

				if (m_clipboardTreeNode.Parent != null)
					doc.DrawOrderManager.PathOf((IDrawOperation)m_clipboardTreeNode.Parent.Tag);
				// A cut clears the clipboard after one paste. A copy stays available.
				if (m_removeClipboardDrawOperation) {
					m_clipboardTreeNode = null;
				}

				doc.DrawOrderManager.PathOf(copiedDrawOperation);
				helper.SelectDrawOperation(copiedDrawOperation);
				helper.SelectVariable(copiedDrawOperation.Tag);
				helper.Refresh();
				quarino.AddUndo(undoAction);
			}
		}
		#endregion

		/// <summary>
		/// Raised whenever the tree gains focus, even if the selection did not change, so listeners
		/// can pick up the current selection again.
		/// </summary>
		private void drawOrderTree_Enter(object sender, System.EventArgs e) {
			if (this.SelectedDrawOperationChanged != null)
				SelectedDrawOperationChanged(this, new System.EventArgs());
		}

        /// <summary>
        /// Forwards the click; nothing happens without a subscriber.
        /// </summary>
        private void newLayerButton_Click(object sender, System.EventArgs e) {
            if (this.CreateNewLayer != null)
                this.CreateNewLayer(this, new EventArgs());
        }

        /// <summary>
        /// Forwards the click; nothing happens without a subscriber.
        /// </summary>
        private void renameButton_Click(object sender, System.EventArgs e) {
            if (this.RenameSelection != null)
                this.RenameSelection(this, new EventArgs());
        }
	}
}
