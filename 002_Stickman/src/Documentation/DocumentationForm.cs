/*
 * A Windows Forms window that browses and edits a tree of tutorials held in a
 * DocumentationDocument. All of its visible UI is drawn by one Pririnia instance inside renderBox.
 * The constructor lays Pririnia controls over hidden designer labels and wires their events. Load
 * makes sure the document is connected to a file, either through an earlier Open or through Save's
 * file dialog, and then calls RefreshData to rebuild the tree and RefreshTutorial to show the
 * current slide. The fields m_selectedTutorial and m_currentSlide hold the viewing position that
 * the tree, navigation and menu handlers share, and each structural change made through the
 * document is followed by RefreshData and then RefreshTutorial. A UserVideo plays the current
 * slide's animation; its bitmap memory is freed before it is replaced or the form closes, and its
 * frame is copied into the picture box in PrepareDrawing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using OdbLib;
using Pririnia;
using IxlaNex;

namespace Documentation
{
	public class DocumentationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The document that every tutorial is read from and written to; DocumentationForm_Closing
		/// closes it if it is connected to a file.
		/// </summary>
		DocumentationDocument m_document = new DocumentationDocument();
		/// <summary>
		/// Drop target that RefreshData rebuilds for writable documents; the handler is removed
		/// from the old instance before a new one replaces it.
		/// </summary>
		TutorialsDragDrop m_dragDrop;
		/// <summary>
		/// Tutorial shown on the right. Null means nothing is selected, and RefreshTutorial then
		/// blanks the view and disables the selection-dependent menu items.
		/// </summary>
		Tutorial m_selectedTutorial;
		/// <summary>
		/// Path of the connected file. It stays null until Open or Save succeeds, Save only prompts
		/// while it is null, and the web export receives it.
		/// </summary>
		string m_filename;
		/// <summary>
		/// Player for the current slide's animation; every place that replaces or drops it calls
		/// FreeBitmapMemory first.
		/// </summary>
		UserVideo m_userVideo = null;
		/// <summary>
		/// Records the closeOnError flag passed to Open.
		/// </summary>
		bool m_closeOnError = false;

		#region Pririnia controls
		/// <summary>
		/// Renderer for every control below. It is created after InitializeComponent because it
		/// needs renderBox.
		/// </summary>
		private Pririnia.Pririnia m_pririnia;
		private Pririnia.Label m_previousLabel;
		private Pririnia.Label m_navigationLabel;
		private Pririnia.Label m_nextLabel;
		private Pririnia.TextBox m_textBox;
		private Pririnia.PictureBox m_pictureBox;
		private Pririnia.TreeView m_tree;
		private Pririnia.ContextMenu m_treeMenu;

		/// <summary>
		/// Holds the slide-number label; RefreshTutorial hides it when the tutorial has one slide
		/// or none.
		/// </summary>
		private Pririnia.Group						m_navigationGroup;

		private Pririnia.Label						m_titleLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox renderBox;

		private Pririnia.MenuItem m_newTutorialMenuItem;
		private Pririnia.MenuItem m_editTutorialMenuItem;
		private Pririnia.MenuItem m_deselectMenuItem;
		private Pririnia.MenuItem m_moveUpMenuItem;
		private Pririnia.MenuItem m_moveDownMenuItem;
		private Pririnia.MenuItem m_unparentMenuItem;
		private Pririnia.MenuItem m_deleteMenuItem;


		/// <summary>
		/// These hidden labels, like label1, only supply bounds to the constructor: label4 for
		/// Prev, label7 for slide numbers, label6 for Next, label8 for the picture, label9 for the
		/// text and label2 for the title.
		/// </summary>
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem exportToWebMenuItem;
		#endregion

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Zero-based slide index within m_selectedTutorial; it is reset to 0 whenever a different
		/// tutorial is selected by the tree, RefreshData or Next.
		/// </summary>
		int m_currentSlide = 0;

		public DocumentationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each Pririnia control takes its bounds from a hidden designer label, so the layout is
			// edited in the designer while drawing happens inside renderBox.
			m_pririnia = new Pririnia.Pririnia ( renderBox );
			// The string names given here are the keys ByName uses below, so they must match. Only
			// the navigation label is added under "navigationGroup", which itself has zero bounds.
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.TREEVIEW, "tutorialsTree", null, label1.Left, label1.Top, label1.Width, label1.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.PICTUREBOX, "pictureBox", null, label8.Left, label8.Top, label8.Width, label8.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.GROUP, "navigationGroup", null, 0, 0, 0, 0 );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.LABEL, "previousLabel", null, label4.Left, label4.Top, label4.Width, label4.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.LABEL, "navigationLabel", "navigationGroup", label7.Left, label7.Top, label7.Width, label7.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.LABEL, "nextLabel", null, label6.Left, label6.Top, label6.Width, label6.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.TEXTBOX, "textBox", null, label9.Left, label9.Top, label9.Width, label9.Height );
			m_pririnia.AddControl ( Pririnia.Pririnia.CONTROL_TYPE.LABEL, "titleLabel", null, label2.Left, label2.Top, label2.Width, label2.Height );

			// PrepareDrawing is where the animation frame reaches the picture box before each
			// redraw.
			m_pririnia.PrepareDrawing += new System.EventHandler(m_pririnia_PrepareDrawing);

			// setup navigation controls
			m_navigationGroup = (Pririnia.Group) m_pririnia.ByName ( "navigationGroup" );

			m_previousLabel = (Pririnia.Label) m_pririnia.ByName ( "previousLabel" );
			m_previousLabel.Alignment = StringAlignment.Center;
			m_previousLabel.Text = "Prev";
			m_previousLabel.LinkBehaviour = true;
			m_previousLabel.ShowMouseOver = true;
			// Font is the form's Verdana 12 point font set in InitializeComponent.
			m_previousLabel.Font = Font;
			m_previousLabel.Click += new System.EventHandler( this.m_previousLabel_Click);

			m_navigationLabel = (Pririnia.Label) m_pririnia.ByName ( "navigationLabel" );
			m_navigationLabel.Alignment = StringAlignment.Center;
			// Placeholder text that RefreshTutorial replaces with CreateNavigationText output.
			m_navigationLabel.Text = "1 of 10";
			m_navigationLabel.Font = Font;

			m_nextLabel = (Pririnia.Label) m_pririnia.ByName ( "nextLabel" );
			m_nextLabel.Alignment = StringAlignment.Center;
			m_nextLabel.Text = "Next";
			m_nextLabel.LinkBehaviour = true;
			m_nextLabel.ShowMouseOver = true;
			m_nextLabel.Font = Font;
			m_nextLabel.Click += new System.EventHandler( this.m_nextLabel_Click);

			// title
			m_titleLabel = (Pririnia.Label) m_pririnia.ByName ( "titleLabel" );
			m_titleLabel.Font = new Font ( Font.FontFamily, 18, FontStyle.Bold );
			m_titleLabel.Alignment = StringAlignment.Center;

			// text area
			m_textBox = (Pririnia.TextBox) m_pririnia.ByName ( "textBox" );
			m_textBox.Font = Font;
			m_textBox.Text = "";
			m_textBox.AutoScroll = true;

			// picture
			m_pictureBox = (Pririnia.PictureBox) m_pririnia.ByName ( "pictureBox" );
			m_pictureBox.Circulate = false;
			m_pictureBox.ShowBorder = true;
			// Clicking the picture restarts the current animation.
			m_pictureBox.Click += new EventHandler(m_pictureBox_Click);

			// tree
			m_tree = (Pririnia.TreeView) m_pririnia.ByName ( "tutorialsTree" );
			m_tree.Font = new Font ( Font.FontFamily, 10 );
			// Selecting a node in the tree loads its tutorial from slide 0.
			m_tree.AfterSelect += new EventHandler(this.m_tree_AfterSelect);
			m_tree.AutoScroll = true;

			// setup tree context menu
			m_treeMenu = new Pririnia.ContextMenu ();
			// The items are enabled or disabled by RefreshTutorial according to the selection, and
			// Load removes the whole menu for read-only documents.
			m_newTutorialMenuItem = new Pririnia.MenuItem ( "New Tutorial" );
			m_newTutorialMenuItem.Clicked += new System.EventHandler(this.m_newTutorialMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_newTutorialMenuItem );

			m_editTutorialMenuItem = new Pririnia.MenuItem ( "Edit Tutorial" );
			m_editTutorialMenuItem.Clicked += new System.EventHandler(this.m_editTutorialMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_editTutorialMenuItem );

			m_moveUpMenuItem = new Pririnia.MenuItem ( "Move Up" );
			m_moveUpMenuItem.Clicked += new System.EventHandler(this.m_moveUpMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_moveUpMenuItem );

			m_moveDownMenuItem = new Pririnia.MenuItem ( "Move Down" );
			m_moveDownMenuItem.Clicked += new System.EventHandler(this.m_moveDownMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_moveDownMenuItem );

			m_unparentMenuItem = new Pririnia.MenuItem ( "Unparent" );
			m_unparentMenuItem.Clicked += new System.EventHandler ( this.m_unparentMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_unparentMenuItem );

			m_deselectMenuItem = new Pririnia.MenuItem ( "Deselect" );
			m_deselectMenuItem.Clicked += new System.EventHandler ( this.m_deselectMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_deselectMenuItem );

			m_deleteMenuItem = new Pririnia.MenuItem ( "Delete" );
			m_deleteMenuItem.Clicked += new System.EventHandler ( this.m_deleteMenuItem_Clicked);
			m_treeMenu.AddMenuItem ( m_deleteMenuItem );

			m_tree.ContextMenu = m_treeMenu;


		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DocumentationForm));
			this.label1 = new System.Windows.Forms.Label();
			this.renderBox = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.exportToWebMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.Location = new System.Drawing.Point(8, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 424);
			this.label1.TabIndex = 0;
			this.label1.Text = "tree";
			this.label1.Visible = false;
			// 
			// renderBox
			// 
			this.renderBox.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.renderBox.BackColor = System.Drawing.Color.WhiteSmoke;
			this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.renderBox.Location = new System.Drawing.Point(0, 0);
			this.renderBox.Name = "renderBox";
			this.renderBox.Size = new System.Drawing.Size(736, 504);
			this.renderBox.TabIndex = 2;
			this.renderBox.TabStop = false;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label4.Location = new System.Drawing.Point(624, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 24);
			this.label4.TabIndex = 4;
			this.label4.Text = "Prev";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label4.Visible = false;
			// 
			// label7
			// 
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label7.Location = new System.Drawing.Point(176, 40);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(448, 24);
			this.label7.TabIndex = 7;
			this.label7.Text = "1 of 10";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label7.Visible = false;
			// 
			// label6
			// 
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label6.Location = new System.Drawing.Point(680, 40);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 24);
			this.label6.TabIndex = 8;
			this.label6.Text = "Next";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label6.Visible = false;
			// 
			// label8
			// 
			this.label8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label8.Location = new System.Drawing.Point(176, 224);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(552, 264);
			this.label8.TabIndex = 10;
			this.label8.Text = "picture";
			this.label8.Visible = false;
			// 
			// label9
			// 
			this.label9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label9.Location = new System.Drawing.Point(176, 64);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(552, 152);
			this.label9.TabIndex = 11;
			this.label9.Text = "text";
			this.label9.Visible = false;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label2.Location = new System.Drawing.Point(176, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(552, 32);
			this.label2.TabIndex = 12;
			this.label2.Text = "Title";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label2.Visible = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.fileMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.exportToWebMenuItem});
			this.fileMenuItem.Text = "File";
			// 
			// exportToWebMenuItem
			// 
			this.exportToWebMenuItem.Index = 0;
			this.exportToWebMenuItem.Text = "Export for Web...";
			this.exportToWebMenuItem.Click += new System.EventHandler(this.exportToWebMenuItem_Click);
			// 
			// DocumentationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(9, 20);
			this.ClientSize = new System.Drawing.Size(736, 502);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.renderBox);
			this.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "DocumentationForm";
			this.Text = "Stickman Documentation";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DocumentationForm_Closing);
			this.Load += new System.EventHandler(this.DocumentationForm_Load);
			this.ResumeLayout(false);

		}

		#endregion

		#region Event handlers.
		private void DocumentationForm_Load(object sender, System.EventArgs e)
		{
			// Shown first so the window is already visible behind Save's file dialog.
			Show ();
			// If Open was not called or failed, Save asks for a new file. If the user cancels or
			// creation fails, the form closes instead of running without a file.
			if ( !m_document.IsConnectedToFile ) Save ();
			if ( !m_document.IsConnectedToFile ) { Close (); return; }

			// if we are readonly the disable the tree right-click menu
			if ( m_document.IsReadOnly ) m_tree.ContextMenu = null;

			// RefreshData clears the selection, so RefreshTutorial starts in its "select a
			// tutorial" state.
			RefreshData ();
			RefreshTutorial ();
		}

		/// <summary>
		/// Refreshes the document data.  Call after modifying the underlying document
		/// structure.
		/// </summary>
		public void RefreshData ()
		{
			// free bitmap memory
			if ( m_userVideo != null )
			{
				// The running animation is released because this method also drops the selection
				// it belonged to.
				m_userVideo.FreeBitmapMemory ();
				m_userVideo = null;
			}

			// The tree is rebuilt from scratch on every call. Each node's Tag holds its
			// TutorialNode, and the handlers cast the Tag back to reach the document.
			m_tree.Clear ();

			// get the root node
			DocumentationDocument.TutorialNode[] nodes = m_document.RootNode.GetNodes ();

			// add all the nodes, calling recursively to add all sub nodes
			Pririnia.TreeView.Node pririniaNode;
			// Each root-level node is added to the tree only after SubRefreshData has filled its
			// subtree.
			foreach ( DocumentationDocument.TutorialNode node in nodes )
			{
				pririniaNode = new Pririnia.TreeView.Node ( node.Title );
				pririniaNode.Tag = node;
				SubRefreshData ( node, pririniaNode );
				m_tree.AddNode ( pririniaNode );
			}

			// if the document isn't read-only then add the drop-target interface
			if ( !m_document.IsReadOnly )
			{
				// Unsubscribing from the previous drop target stops it from raising DidDragDrop
				// into this form once it is replaced.
				if ( m_dragDrop != null )
					m_dragDrop.DidDragDrop -= new TutorialsDragDrop.TutorialsDragDropEventHandler ( this.m_dragDrop_DidDragDrop );

				m_dragDrop = new TutorialsDragDrop ( m_document );
				m_dragDrop.DidDragDrop += new TutorialsDragDrop.TutorialsDragDropEventHandler ( this.m_dragDrop_DidDragDrop );

				m_tree.DragDrop = m_dragDrop;
			}

			// Because the selection is reset here, callers that want to keep a tutorial shown must
			// reselect it afterwards, as the move, unparent and drag-drop handlers do with
			// SelectNodeByTag and GetTutorial.
			m_currentSlide = 0;
			m_selectedTutorial = null;
		}

		/// <summary>
		/// Refreshes a subnode, recursive.
		/// </summary>
		/// <param name="node">The node to add sub nodes to.</param>
		/// <param name="parent">The Pririnia node that represents the node being passed in.</param>
		void SubRefreshData ( DocumentationDocument.TutorialNode node, Pririnia.TreeView.Node parent )
		{
			// get sub nodes
			DocumentationDocument.TutorialNode[] nodes = node.GetNodes ();

			// add all the nodes
			Pririnia.TreeView.Node pririniaNode;
			// Depth-first: each child is attached to its parent before its own children are added,
			// so every level keeps the document's order.
			foreach ( DocumentationDocument.TutorialNode subNode in nodes )
			{
				pririniaNode = new Pririnia.TreeView.Node ( subNode.Title );
				pririniaNode.Tag = subNode;
				parent.AddNode ( pririniaNode );
				SubRefreshData ( subNode, pririniaNode );
			}
		}

		private void m_newTutorialMenuItem_Clicked(object sender, System.EventArgs e)
		{
			// The dialog edits through a transaction. OK commits it and inserts the tutorial under
			// the selected node, or at the root when nothing is selected; any other result rolls
			// it back.
			TutorialForm form = new TutorialForm ();
			Transaction trans = m_document.CreateTransaction ();
			form.Transaction = trans;
			// Pririnia is paused while the modal dialog is open and resumed however the dialog closes.
			m_pririnia.Paused = true;
			if ( form.ShowDialog ( this ) == DialogResult.OK )
			{
				trans.Commit ();
				Pririnia.TreeView.Node node = m_tree.SelectedNode;
				if ( node == null ) m_document.AddTutorial ( form.Tutorial, m_document.RootNode );
				else
				{
					DocumentationDocument.TutorialNode parentNode = (DocumentationDocument.TutorialNode) node.Tag;
					m_document.AddTutorial ( form.Tutorial, parentNode );
				}
				// The rebuild clears the selection, so the new tutorial is not shown until the
				// user selects it.
				RefreshData ();
				RefreshTutorial ();
			}
			else
				trans.Rollback ();

			m_pririnia.Paused = false;
		}

		public void Save ()
		{
			// Prompts only while no file is connected; after that, calling Save does nothing.
			if ( m_filename == null )
			{
				// ask for a filename
				SaveFileDialog dlg = new SaveFileDialog ();
				dlg.Title = "Stickman Documentation: New Document";
				dlg.Filter = DocumentationDocument.FILTER;
				if ( dlg.ShowDialog () == DialogResult.OK )
				{
					// try to open or create the document
					try
					{
						// Loaded writable and then WriteStructure is called; m_filename is set
						// only if both calls succeed.
						m_document.Load ( dlg.FileName, false );
						m_document.WriteStructure ();
						m_filename = dlg.FileName;
					}

					// display an error
					catch ( System.Exception ex )
					{
						// The error is shown rather than rethrown, so Load checks
						// IsConnectedToFile to learn whether this worked.
						MessageBox.Show ( this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop );
					}
				}
			}
		}

		/// <summary>
		/// Opens a documentation file.
		/// </summary>
		/// <param name="filename">Name of the file to open.</param>
		/// <param name="readOnly">If true the document is opened read only.</param>
		/// <param name="closeOnError">If true then the form is closed if there is an error opening the file.</param>
		public void Open ( string filename, bool readOnly, bool closeOnError )
		{
			m_closeOnError = closeOnError;
			// A read-only document hides the File menu, so Export for Web is not offered.
			if ( readOnly ) fileMenuItem.Visible = false;

			// try to open or create the document
			try
			{
				m_document.Load ( filename, readOnly );
				m_filename = filename;
			}

			// display an error
			catch ( System.Exception ex )
			{
				MessageBox.Show ( this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop );
				// With closeOnError false the form stays open without a file, and Load, when it
				// runs, falls back to Save.
				if ( closeOnError ) Close ();
			}
		}

		private void DocumentationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// free bitmap memory
			if ( m_userVideo != null )
			{
				// Freed before the document closes. The document is closed only if connected,
				// because Open or Save may have failed.
				m_userVideo.FreeBitmapMemory ();
				m_userVideo = null;
			}

			// close document
			if ( m_document.IsConnectedToFile )
				m_document.Close ();
		}

		private void m_tree_AfterSelect(object sender, System.EventArgs e)
		{
			Pririnia.TreeView.Node node = m_tree.SelectedNode;
			// A null selection is ignored and the current tutorial stays shown.
			if ( node != null )
			{
				DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
				m_currentSlide = 0;
				m_selectedTutorial = m_document.GetTutorial ( docNode );
				RefreshTutorial ();
			}
		}

		/// <summary>
		/// Redraws the right side from m_selectedTutorial and m_currentSlide and sets which menu
		/// items are enabled. Every navigation and edit handler ends here.
		/// </summary>
		private void RefreshTutorial ()
		{
			// free bitmap memory
			if ( m_userVideo != null )
			{
				m_userVideo.FreeBitmapMemory ();
				m_userVideo = null;
			}

			// disable navigation buttons if not tutorial is selected
			if ( m_selectedTutorial == null )
			{
				m_navigationLabel.Text = "";
				m_previousLabel.Enabled = false;
				m_nextLabel.Enabled = false;
				m_navigationGroup.Visible = false;
				m_titleLabel.Text = "Select a tutorial on the left side";
				m_titleLabel.Visible = true;

				m_deleteMenuItem.Enabled = false;
				m_deselectMenuItem.Enabled = false;
				m_moveUpMenuItem.Enabled = false;
				m_moveDownMenuItem.Enabled = false;
				m_unparentMenuItem.Enabled = false;
				m_editTutorialMenuItem.Enabled = false;

				m_textBox.Text = "";
				m_titleLabel.Text = "Select a tutorial from the left menu";
				m_pictureBox.Image = null;
				return;
			}
			m_editTutorialMenuItem.Enabled = true;
			m_deleteMenuItem.Enabled = true;
			m_deselectMenuItem.Enabled = true;

			// Expects the tree selection to be the node of m_selectedTutorial, so callers set the
			// selection before calling this.
			DocumentationDocument.TutorialNode node = (DocumentationDocument.TutorialNode) m_tree.SelectedNode.Tag;
			m_moveUpMenuItem.Enabled = m_document.CanMoveUp ( node );
			m_moveDownMenuItem.Enabled = m_document.CanMoveDown ( node );
			m_unparentMenuItem.Enabled = m_document.CanUnparent ( node );

			// enable stuff
			m_navigationGroup.Visible = m_selectedTutorial.SlideCount > 1;
			m_titleLabel.Text = m_selectedTutorial.Title;
			m_navigationLabel.Text = CreateNavigationText ( m_currentSlide, m_selectedTutorial.SlideCount );
			
			// get text from slide; a tutorial without slides shows one empty slide
			Tutorial.Slide slide = m_selectedTutorial.SlideAt ( m_currentSlide );
			if ( slide == null ) slide = new Tutorial.Slide ();

			// get animation
			if ( slide.AnimationOID != -1 )
			{
				m_userVideo = new UserVideo ( m_document.CreateTransaction () );
				m_userVideo.ContentOID = slide.AnimationOID;
				m_userVideo.Start ();
			}
			m_textBox.Text = slide.Text;

			// refresh navigation buttons
			m_previousLabel.Enabled = true;
			m_nextLabel.Enabled = true;
		}

		/// <summary>
		/// Builds a window of at most nine 1-based slide numbers (center 4 on each side) around
		/// index, brackets the current one and adds "..." where numbers are cut off. For example,
		/// index 0 of 20 shows 1 to 9 then "..."; index 18 of 20 shows "..." then 12 to 20 with
		/// [19]; index 10 of 20 shows 7 to 15 with dots on both sides; a count of 0 gives an empty
		/// string.
		/// </summary>
		private string CreateNavigationText ( int index, int count )
		{
			string retVal = "";
			int center = 4;
			int start = index-center;
			int end = index+center+1;
			if ( start < 0 && end > count )
			{
				start = 0;
				end = count;
			}
			else if ( start >= 0 && end > count )
			{
				// The window is shifted left so it still holds nine numbers: for count 20 it
				// starts at 11, shown as 12.
				start = Math.Max ( 0, count-(2*center+1) );
				end = count;
			}
			else if ( start < 0 && end <= count )
			{
				start = 0;
				end = Math.Min ( count, (2*center+1) );
			}

			if ( start != 0 ) retVal += "...";
			for ( int i = start; i < end; i++ )
				if ( i == index ) retVal += " [" + (i+1) + "] ";
				else retVal += " " + (i+1) + " ";
			if ( end != count ) retVal += "...";
			return retVal;
		}

		/// <summary>
		/// Advances one slide. Past the last slide it moves to the next tutorial in depth-first
		/// order: the first child, otherwise the next sibling of the nearest ancestor that has one.
		/// Relies on m_selectedTutorial being set, which RefreshTutorial pairs with enabling this
		/// label.
		/// </summary>
		private void m_nextLabel_Click(object sender, System.EventArgs e)
		{
			m_currentSlide++;
			if ( m_currentSlide > m_selectedTutorial.SlideCount-1 )
			{
				m_currentSlide = m_selectedTutorial.SlideCount-1;

				// go to next entry if there is one
				Pririnia.TreeView.Node node = m_tree.SelectedNode;
				if ( node != null )
				{
					// first look at the subnodes
					if ( node.NodeCount > 0 )
						m_tree.SelectedNode = node.GetNodes ()[0];
					else
					{
						// search up the tree for a nice child
						while ( true )
						{
							Pririnia.TreeView.Node parent = m_tree.FindParent ( node );
							// Reaching Root means no later tutorial exists, so it returns with the
							// index held on the last slide.
							if ( node == m_tree.Root ) return;
							// Top-level nodes have no parent from FindParent and are treated as
							// children of Root.
							if ( parent == null ) parent = m_tree.Root;
							
							int startIndex = parent.IndexOf ( node );
							if ( startIndex < parent.NodeCount-1 )
							{
								m_tree.SelectedNode = parent.GetNodes ()[startIndex+1];
								break;
							}
							else node = parent;
						}
					}
					
					// refresh data
					node = m_tree.SelectedNode;
					DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
					m_selectedTutorial = m_document.GetTutorial ( docNode );
					m_currentSlide = 0;

					RefreshTutorial ();
				}
			}
			// With zero slides the clamp above gives -1, which is raised to 0 here, and
			// RefreshTutorial then substitutes an empty slide if SlideAt returns null.
			if ( m_currentSlide < 0 ) m_currentSlide = 0;
			RefreshTutorial ();
		}

		/// <summary>
		/// Steps back one slide. Before the first slide it moves to the previous sibling, or to the
		/// parent when the node is a first child, and shows that tutorial's last slide. At the
		/// first top-level node it returns without moving.
		/// </summary>
		private void m_previousLabel_Click(object sender, System.EventArgs e)
		{
			m_currentSlide--;
			if ( m_currentSlide < 0 )
			{
				m_currentSlide = 0;

				// go to previous entry if there is one
				Pririnia.TreeView.Node node = m_tree.SelectedNode;
				if ( node != null )
				{
					// search up the tree for a nice parent
					Pririnia.TreeView.Node parent = m_tree.FindParent ( node );
					if ( parent == null ) parent = m_tree.Root;
					int startIndex = parent.IndexOf ( node );
					if ( startIndex == 0 )
					{
						if ( parent == m_tree.Root ) return;
						m_tree.SelectedNode = parent;
					}
					else m_tree.SelectedNode = parent.GetNodes ()[startIndex-1];

					// refresh data
					node = m_tree.SelectedNode;
					DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
					m_selectedTutorial = m_document.GetTutorial ( docNode );
					m_currentSlide = m_selectedTutorial.SlideCount-1;

					RefreshTutorial ();
				}
			}
			RefreshTutorial ();
		}

		private void m_homeLabel_Click(object sender, System.EventArgs e)
		{
			// Jumps to the first slide of the current tutorial.
			m_currentSlide = 0;
			RefreshTutorial ();
		}

		private void m_endLabel_Click(object sender, System.EventArgs e)
		{
			// Jumps to the last slide of the current tutorial.
			m_currentSlide = m_selectedTutorial.SlideCount-1;
			RefreshTutorial ();
		}

		private void m_deselectMenuItem_Clicked(object sender, System.EventArgs e)
		{
			// Clearing both the tree selection and the tutorial puts RefreshTutorial into its
			// empty state, and New Tutorial then adds at the root.
			m_tree.SelectedNode = null;
			m_selectedTutorial = null;
			RefreshTutorial ();
		}

		private void m_deleteMenuItem_Clicked(object sender, System.EventArgs e)
		{
			Pririnia.TreeView.Node node = m_tree.SelectedNode;
			if ( node != null )
			{
				DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
				// Only tutorials without children can be deleted, so no subtree is left without
				// its parent; any other tutorial only gets a message.
				if ( docNode.NodeCount == 0 )
				{
					m_document.DeleteTutorial ( docNode );
					RefreshData ();
					RefreshTutorial ();
				}
				else
				{
					MessageBox.Show ( this, "Can't delete the tutorial because it has sub nodes.", "Can't Delete Tutorial", MessageBoxButtons.OK, MessageBoxIcon.Information );
				}
			}
		}

		private void m_moveUpMenuItem_Clicked(object sender, System.EventArgs e)
		{
			Pririnia.TreeView.Node node = m_tree.SelectedNode;
			if ( node != null )
			{
				DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
				// After the move, the tree is rebuilt and the same TutorialNode is reselected by
				// Tag, so the moved tutorial stays shown; RefreshData has already reset the slide
				// to 0.
				m_document.MoveUp ( docNode );
				RefreshData ();
				m_tree.SelectNodeByTag( docNode );
				m_selectedTutorial = m_document.GetTutorial ( docNode );
				RefreshTutorial ();
			}
		}

		private void m_moveDownMenuItem_Clicked(object sender, System.EventArgs e)
		{
			Pririnia.TreeView.Node node = m_tree.SelectedNode;
			if ( node != null )
			{
				DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
				// Same sequence as Move Up, moving the node one place later instead.
				m_document.MoveDown ( docNode );
				RefreshData ();
				m_tree.SelectNodeByTag( docNode );
				m_selectedTutorial = m_document.GetTutorial ( docNode );
				RefreshTutorial ();
			}
		}

		private void m_unparentMenuItem_Clicked(object sender, System.EventArgs e)
		{
			Pririnia.TreeView.Node node = m_tree.SelectedNode;
			if ( node != null )
			{
				DocumentationDocument.TutorialNode docNode = (DocumentationDocument.TutorialNode) node.Tag;
				// Same rebuild and reselect sequence as the move handlers, after the document
				// moves the node out of its parent.
				m_document.Unparent ( docNode );
				RefreshData ();
				m_tree.SelectNodeByTag ( docNode );
				m_selectedTutorial = m_document.GetTutorial ( docNode );
				RefreshTutorial ();
			}
		}

		/// <summary>
		/// This event is generated by m_dragDrop after it finishes dragging and dropping.  This
		/// recieves the event and refreshes the tree and selects the appropriate item.
		/// </summary>
		private void m_dragDrop_DidDragDrop ( object sender, TutorialsDragDrop.TutorialsDragDropEventArgs e )
		{
			// RefreshData runs first because it clears m_selectedTutorial; the dropped node's
			// tutorial is set and selected only afterwards.
			RefreshData ();
			m_selectedTutorial = m_document.GetTutorial ( e.Node );
			m_tree.SelectNodeByTag ( e.Node );
			RefreshTutorial ();
		}

		/// <summary>
		/// This event is called before pririnia has redrawn, it is intended to be used to update dynamic
		/// controls.
		/// </summary>
		private void m_pririnia_PrepareDrawing ( object sender, EventArgs e )
		{
			// Runs before every redraw, so the picture box always shows the frame RenderBitmap
			// returns at that moment. Setting null when there is no video keeps an old frame from
			// staying on screen.
			if ( m_userVideo != null )
				m_pictureBox.Image = m_userVideo.RenderBitmap ();
			else
				m_pictureBox.Image = null;
		}

		private void m_editTutorialMenuItem_Clicked(object sender, System.EventArgs e)
		{
			// Same transaction pattern as New Tutorial, except that the dialog edits the selected
			// tutorial itself and UpdateTutorial then writes it to the selected node.
			if ( m_selectedTutorial != null )
			{
				TutorialForm form = new TutorialForm ();
				m_pririnia.Paused = true;
				Transaction trans = m_document.CreateTransaction ();
				form.Transaction = trans;
				form.Tutorial = m_selectedTutorial;
				if ( form.ShowDialog ( this ) == DialogResult.OK )
				{
					trans.Commit ();
					Pririnia.TreeView.Node software = m_tree.SelectedNode;
					m_document.UpdateTutorial ( m_selectedTutorial, (DocumentationDocument.TutorialNode) software.Tag );
				}
				else
					trans.Rollback ();
				m_pririnia.Paused = false;
			}
			// Runs even after Cancel or with nothing selected, and RefreshData clears the
			// selection, so the view always returns to its prompt.
			RefreshData ();
			RefreshTutorial ();
		}

		private void m_pictureBox_Click(object sender, EventArgs e)
		{
			// Starts the current animation again from the picture box click.
			if ( m_userVideo != null )
				m_userVideo.Start ();
		}
		#endregion

		private void exportToWebMenuItem_Click(object sender, System.EventArgs e)
		{
			// Passes the document and its connected file path to the exporter.
			ExportToWebAction.ExportToWeb ( m_document, m_filename );
		}
	}
}
