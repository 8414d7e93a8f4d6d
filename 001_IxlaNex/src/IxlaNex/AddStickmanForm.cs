/*
 * Lets the user pick a figure from a library and returns the chosen document and filename,
 * previewing either one figure or a grid of a folder's figures. Load fills the library combo, and
 * a library selection rebuilds the tree from FigureLibrary folders. A tree selection then takes
 * one of three paths: it draws a figure synchronously on the UI thread, shows the character
 * builder for a local "Body Parts" folder, or starts a background thread that draws a grid into a
 * back buffer painted by previewBox_Paint. The preview thread reads m_runPreview and m_updating
 * and stops when either says so, and every handler that changes the tree or closes the form first
 * clears m_runPreview and joins it. Click and mouse-move handlers map pointer positions to grid
 * cells with the same row arithmetic the renderer uses.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using Microsoft.VisualBasic;
	using System.Drawing.Drawing2D;
	using System.Threading;
	using System.IO;

	/// <summary>
	/// Summary description for AddStickmanForm.
	/// </summary>
	public partial class AddStickmanForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Selects what the tip link does; tipLinkLabel_LinkClicked handles both values the same
		/// way.
		/// </summary>
		public enum TIP_ACTION
		{
			OFFLINE_LIBRARY,
			MORE_FIGURES
		};

		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.PictureBox previewBox;
		internal System.Windows.Forms.Button okButton;
		internal System.Windows.Forms.Button cancel;
		internal System.Windows.Forms.TreeView stickmansTree;
		internal System.Windows.Forms.Label filenameLabel;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem libraryMenuItem;
		private System.Windows.Forms.MenuItem newLibraryMenuItem;
		private System.Windows.Forms.MenuItem openFolderLibraryMenuItem;
		internal System.Windows.Forms.ComboBox packageListBox;

		// Private fields
	
		private QuarinoDocument m_doc;
		/// <summary>
		/// Builder overlay covering the filename label and preview box; it is visible only for a
		/// local "Body Parts" folder, and while visible OK takes its document.
		/// </summary>
		private CreateCharacterControl m_createCharacterControl;	
		/// <summary>
		/// Background thread running PreviewRun; the thread sets this field to null itself, so
		/// callers copy it to a local before joining.
		/// </summary>
		private CultureThread m_previewThread;
		/// <summary>
		/// Figure nodes drawn in the grid; list index equals grid cell index for the click and
		/// mouse-move handlers.
		/// </summary>
		private ArrayList m_previewNodes;
		/// <summary>
		/// Preview box size captured when a grid is drawn; it stays zero until then, which the
		/// click and move handlers test.
		/// </summary>
		private int m_previewWidth;
		private int m_previewHeight;
		/// <summary>
		/// Figure zoom; grid cells divide it by the row count.
		/// </summary>
		private float m_scale = 0.7f;
		/// <summary>
		/// Grid image painted by previewBox_Paint; the single-figure Preview sets it to null so
		/// only previewBox.Image shows.
		/// </summary>
		private Bitmap m_backBuffer;
		private string m_selectedFilename = null;
		private string m_package = null;
		private FigureLibrary m_figureLibrary = new FigureLibrary();
		/// <summary>
		/// Set true by PreviewRun, cleared by any handler that wants the thread to stop; also gates
		/// InvokePreviewBoxRefresh.
		/// </summary>
		private bool m_runPreview = false;
		private bool m_drawSelectRect = false;
		private RectangleF m_selectRect;
		/// <summary>
		/// Nesting counter; while above zero the tree is being changed, so the grid loop breaks and
		/// skips intermediate refreshes.
		/// </summary>
		private int m_updating = 0;
		private System.ComponentModel.IContainer components = null;
		
		private TIP_ACTION m_tipAction = TIP_ACTION.OFFLINE_LIBRARY;

		// This class holds the title and the filename of a cif-file
		private class StickmanListItem
		{
			private string m_filename;

			public string Filename	
			{
				get
				{
					return m_filename;
				}
				set
				{
					m_filename = value;
				}
			}

			public StickmanListItem(string filename)
			{
				m_filename = filename;
			}

			/// <summary>
			/// Shows only the bare name, e.g. "Folder\Dog.cif" gives "Dog".
			/// </summary>
			public override string ToString()
			{
				return Path.GetFileNameWithoutExtension(m_filename);
			}
		}

		/// <summary>
		/// Lets the preview thread post a repaint to the UI thread through BeginInvoke.
		/// </summary>
		private delegate void PreviewBoxRefreshDelegate();
		
		public AddStickmanForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Library layout
			string bodyPartFolder = Utils.StickmanFolder()+"\\packages\\Offline Library\\Body Parts";
			// The overlay takes the rectangle of the filename label plus the preview box and
			// anchors on all sides, so the two views swap in place.
			m_createCharacterControl = new CreateCharacterControl(bodyPartFolder, okButton);
			m_createCharacterControl.Left = filenameLabel.Left;
			m_createCharacterControl.Top = filenameLabel.Top;
			m_createCharacterControl.Height = previewBox.Height + filenameLabel.Height;
			m_createCharacterControl.Width = previewBox.Width;
			m_createCharacterControl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			m_createCharacterControl.Visible = false;
			Controls.Add(m_createCharacterControl);
			
			// Create events
			Closing += new System.ComponentModel.CancelEventHandler(AddStickmanForm_Closing);
			// Closing joins the preview thread before the library is closed.
			okButton.Click += new System.EventHandler(okButton_Click);
			packageListBox.SelectedIndexChanged += new System.EventHandler(this.packageListBox_SelectedIndexChanged);
			previewBox.Click += new System.EventHandler(this.previewBox_Click);
			previewBox.MouseLeave += new System.EventHandler(this.previewBox_MouseLeave);
			previewBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.previewBox_MouseMove);
			previewBox.Paint += new System.Windows.Forms.PaintEventHandler(this.previewBox_Paint);
			stickmansTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(stickmansTree_AfterSelect);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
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
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddStickmanForm));
			this.Label2 = new System.Windows.Forms.Label();
			this.previewBox = new System.Windows.Forms.PictureBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.stickmansTree = new System.Windows.Forms.TreeView();
			this.filenameLabel = new System.Windows.Forms.Label();
			this.packageListBox = new System.Windows.Forms.ComboBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.libraryMenuItem = new System.Windows.Forms.MenuItem();
			this.newLibraryMenuItem = new System.Windows.Forms.MenuItem();
			this.openFolderLibraryMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(136, 8);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(216, 23);
			this.Label2.TabIndex = 2;
			this.Label2.Text = "Preview";
			// 
			// previewBox
			// 
			this.previewBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.previewBox.BackColor = System.Drawing.Color.White;
			this.previewBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.previewBox.Location = new System.Drawing.Point(136, 56);
			this.previewBox.Name = "previewBox";
			this.previewBox.Size = new System.Drawing.Size(448, 312);
			this.previewBox.TabIndex = 3;
			this.previewBox.TabStop = false;
			// 
			// okButton
			// 
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.Enabled = false;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.Location = new System.Drawing.Point(432, 377);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cancel.BackColor = System.Drawing.SystemColors.Control;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancel.Location = new System.Drawing.Point(512, 377);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 5;
			this.cancel.Text = "Cancel";
			// 
			// stickmansTree
			// 
			this.stickmansTree.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top);
			this.stickmansTree.FullRowSelect = true;
			this.stickmansTree.HideSelection = false;
			this.stickmansTree.ImageIndex = -1;
			this.stickmansTree.Location = new System.Drawing.Point(8, 32);
			this.stickmansTree.Name = "stickmansTree";
			this.stickmansTree.SelectedImageIndex = -1;
			this.stickmansTree.Size = new System.Drawing.Size(121, 337);
			this.stickmansTree.TabIndex = 6;
			// 
			// filenameLabel
			// 
			this.filenameLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.filenameLabel.BackColor = System.Drawing.Color.White;
			this.filenameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.filenameLabel.Location = new System.Drawing.Point(136, 32);
			this.filenameLabel.Name = "filenameLabel";
			this.filenameLabel.Size = new System.Drawing.Size(448, 25);
			this.filenameLabel.TabIndex = 7;
			// 
			// packageListBox
			// 
			this.packageListBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.packageListBox.Location = new System.Drawing.Point(8, 8);
			this.packageListBox.Name = "packageListBox";
			this.packageListBox.TabIndex = 8;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.libraryMenuItem});
			// 
			// libraryMenuItem
			// 
			this.libraryMenuItem.Index = 0;
			this.libraryMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.newLibraryMenuItem,
																							this.openFolderLibraryMenuItem});
			this.libraryMenuItem.Text = "Library";
			// 
			// newLibraryMenuItem
			// 
			this.newLibraryMenuItem.Index = 0;
			this.newLibraryMenuItem.Text = "New...";
			this.newLibraryMenuItem.Click += new System.EventHandler(this.newLibraryMenuItem_Click);
			// 
			// openFolderLibraryMenuItem
			// 
			this.openFolderLibraryMenuItem.Index = 1;
			this.openFolderLibraryMenuItem.Text = "Open Folder...";
			this.openFolderLibraryMenuItem.Click += new System.EventHandler(this.openFolderLibraryMenuItem_Click);
			// 
			// AddStickmanForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(592, 406);
			this.Controls.Add(this.packageListBox);
			this.Controls.Add(this.filenameLabel);
			this.Controls.Add(this.stickmansTree);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.previewBox);
			this.Controls.Add(this.Label2);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "AddStickmanForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Figure";
			this.Load += new System.EventHandler(this.AddStickmanForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Copy of the last successfully previewed figure, or the builder's document if OK was
		/// pressed with the builder shown; null after a failed open.
		/// </summary>
		public QuarinoDocument SelectedStickman
		{
			get
			{
				return m_doc;
			}
		}

		/// <summary>
		/// Format depends on the library kind (see Preview(string)); "Figure" for a built
		/// character. Any tree selection that returns normally ends with OK enabled only if this is
		/// non-null.
		/// </summary>
		public string SelectedFilename
		{
			set
			{
				m_selectedFilename = value;
			}

			get
			{
				return m_selectedFilename;
			}
		}

		/// <summary>
		/// Library name to preselect; RefreshPackageList selects the matching combo entry.
		/// </summary>
		public string Package
		{
			set
			{
				m_package = value;
			}

			get
			{
				return m_package;
			}
		}
		
		private void AddStickmanForm_Load(object sender, System.EventArgs e)
		{
			this.Text = Language.AddStickman.ADD_STICKMAN;
			okButton.Text = Language.Common.OK;			
			cancel.Text = Language.Common.CANCEL;
			Label2.Text = Language.Common.PREVIEW;
			stickmansTree.Select();
			// Setting the combo selection raises SelectedIndexChanged, which fills the tree
			// through RefreshPackage.
			RefreshPackageList();
			StickmanLayout.Colors.SetImportantButton(okButton);
		}

		/// <summary>
		/// Refreshes the libary combo box
		/// </summary>
		private void RefreshPackageList()
		{
			// Rebuilds the combo; the entry equal to m_package is selected, otherwise the first
			// entry.
			string[] libraries = m_figureLibrary.ListLibraries();

			packageListBox.Items.Clear();

			bool found = false;
			foreach (string item in libraries)
			{
				packageListBox.Items.Add(item);
				if (m_package == item)
				{
					found = true;
					packageListBox.SelectedItem = item; 
				}
			}

			if (!found)
				packageListBox.SelectedIndex = 0;		
		}

		/// <summary>
		/// Refreshes the figure tree
		/// </summary>
		private void RefreshPackage()
		{
			// The preview thread reads node paths, so it must stop before the tree is replaced.
			CultureThread previewThread = m_previewThread;
			if (previewThread != null)
			{
				m_runPreview = false;
				previewThread.Join();
			}

			try
			{
				// Failures are shown in a message box and leave the previous tree in place.
				FigureLibrary.LibraryFolder folder = m_figureLibrary.SelectLibrary(m_package);
				this.Text = Language.AddStickman.ADD_FIGURE+" "+m_figureLibrary.SelectedLibrary();
				this.Icon = m_figureLibrary.SelectedLibraryIcon();
				ListStickmans2(folder);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ListStickmans2(FigureLibrary.LibraryFolder folder)
		{
			// Raising the counter makes a running grid loop break out while the nodes are cleared.
			m_updating++;
			
			stickmansTree.Nodes.Clear();
			stickmansTree.BeginUpdate();
			ListNode2(stickmansTree.Nodes, folder);
			stickmansTree.EndUpdate();

			m_updating--;
		}
			
		// Methods
		private void ListNode2(TreeNodeCollection nodes, FigureLibrary.LibraryFolder folder)
		{
			// Recursively mirrors a library folder: figures become leaf nodes whose Tag is the
			// file name, folders become untagged nodes, so a null Tag marks a folder everywhere in
			// this form.
			m_updating++;
			
			// Stop preview, because PreviewRun will access the stickmansTree directly (!!)
			CultureThread previewThread = m_previewThread;
			if (previewThread != null)
			{
				m_runPreview = false;
				previewThread.Join();
			}

			m_updating--;

			string folderName = folder.Name;	

			ICollection libraryChildren = folder.GetChildren();

			foreach (object child in libraryChildren)
			{
				if (child is FigureLibrary.LibraryFigure)
				{
					FigureLibrary.LibraryFigure libraryFigure = (FigureLibrary.LibraryFigure) child;
					TreeNode figureNode = new TreeNode(libraryFigure.Name);
					figureNode.Tag = libraryFigure.FileName;		// Set the tag to figure's file name
					nodes.Add(figureNode);	
				}
				else if (child is FigureLibrary.LibraryFolder)
				{
					FigureLibrary.LibraryFolder childFolder = (FigureLibrary.LibraryFolder) child;
					TreeNode folderNode = new TreeNode(childFolder.Name);	
					// The child folder's nodes are filled before that node is attached to its
					// parent.
					ListNode2(folderNode.Nodes, childFolder);
					nodes.Add(folderNode);
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// With the builder shown, its document replaces the previewed one and the filename
			// becomes the fixed "Figure".
			if (m_createCharacterControl.Visible == true)
			{
				m_doc = m_createCharacterControl.QuarinoDocument;
				m_selectedFilename = "Figure";
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Three cases: a figure node previews one file, a local "Body Parts" folder shows the
		/// builder, any other folder previews its direct figures as a grid.
		/// </summary>
		private void stickmansTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// The counter is held while the thread is stopped and the old image is disposed.
			m_updating++;

			m_drawSelectRect = false;
			
			// Abort preview, which might be running
			CultureThread previewThread = m_previewThread;
			if (previewThread != null)
			{
				m_runPreview = false;
				previewThread.Join();
			}

			// If preview is running, it waits now for m_updating to become zero. Prepare the preview image:
			
			if (previewBox.Image != null)
			{
				previewBox.Image.Dispose();
				previewBox.Image = null;
			}

			m_updating--;
			
			// If the stickman is a node, show the preview
			if (stickmansTree.SelectedNode != null && stickmansTree.SelectedNode.Tag != null)
			{
				m_createCharacterControl.Visible = false;
				filenameLabel.Visible = true;
				previewBox.Visible = true;

				if (stickmansTree.SelectedNode.Tag is string)
				{
					// Get the selected filename without extension
					string ext = Path.GetExtension(stickmansTree.SelectedNode.Tag as string);
					// The name is the node path plus the tag's extension, e.g. path "Animals\Dog"
					// and tag "x\Dog.cif" give "Animals\Dog.cif".
					string filename = stickmansTree.SelectedNode.FullPath+ext;
					Preview(filename);
				}
			}
			else if (stickmansTree.SelectedNode != null)
			{
				// The builder reads body parts from this folder under the local library path; the
				// early return leaves okButton's enabled state as it was.
				if (stickmansTree.SelectedNode.Text == "Body Parts" && m_figureLibrary.IsUsingLocalLibrary == true)
				{
					filenameLabel.Visible = false;
					previewBox.Visible = false;
					m_createCharacterControl.Directory = m_figureLibrary.LocalLibraryPath+"\\"+stickmansTree.SelectedNode.FullPath;
					m_createCharacterControl.Visible = true;
					m_createCharacterControl.Randomize();
					return;
				}

				filenameLabel.Visible = true;
				previewBox.Visible = true;
				m_createCharacterControl.Visible = false;
				// A folder is not selectable itself, so the filename is cleared and OK ends up
				// disabled.
				m_selectedFilename = null;
				filenameLabel.Text = null;
				TreeNodeCollection nodes = stickmansTree.SelectedNode.Nodes;
				
				// Make array list of sub items with are stickmans
				ArrayList previewtNodes = new ArrayList();
				foreach (TreeNode node in nodes)
				{
					if (node.Tag != null)
						previewtNodes.Add(node);
				}

				// Preview these
				if (previewtNodes.Count > 0)
				{
					// A thread is started only if the folder holds at least one figure.
					m_previewNodes = previewtNodes;
					m_previewThread = new CultureThread(new ThreadStart(this.PreviewRun));
					m_previewThread.Start();
				}
			}
			okButton.Enabled = m_selectedFilename != null; 
		}

		/// <summary>
		/// Sets the run flag, draws, then clears the thread field so later handlers skip joining
		/// it.
		/// </summary>
		private void PreviewRun()
		{
			m_runPreview = true;
			Preview(m_previewNodes);
			m_previewThread = null;
		}

		private void Preview(ArrayList nodes)
		{
			// Width and Height of the preview
			m_previewWidth = previewBox.Width;
			m_previewHeight = previewBox.Height;

			// Calculate the size of each stickman in the preview.
			int row = (int) Math.Ceiling(Math.Sqrt((double) nodes.Count)); 

			// The 10-pixel minimum keeps the bitmap size nonzero when the box is collapsed.
			m_backBuffer = new Bitmap(Math.Max(m_previewWidth, 10), Math.Max(m_previewHeight, 10));
			Graphics backGraphics = Graphics.FromImage(m_backBuffer);
			backGraphics.Clear(Color.White);
			
			int count = 0;
			foreach (TreeNode node in nodes)
			{
				// Checked before each figure so stopping or a tree update ends the loop promptly.
				if (!m_runPreview || m_updating > 0)
				{
					break;
				}

				string filename = null;

				if (node.Tag is string)
				{
					try
					{
						// Get the selected filename without extension
						string ext = Path.GetExtension(node.Tag as string);
						filename = node.FullPath+ext;
					}
					catch
					{
						// TreeView might be disposed. Then exit this method to avoid error messages
						return;
					}
			
					// Open the Stickman to preview
					QuarinoDocument doc = null;
					// A version mismatch or lack of memory still draws an empty cell; an
					// out-of-range argument or any other failure ends the method without the final
					// refresh.
					try
					{
						doc = m_figureLibrary.OpenFigure(filename);
					}
					catch (QuarinoDocument.NotThisVersionException nvf)
					{
						System.Console.WriteLine(nvf.Message);
					}
					catch (OutOfMemoryException memoryException)
					{
						System.Console.WriteLine(memoryException.Message);
						GC.Collect();
					}
					catch (ArgumentOutOfRangeException argumentOutOfRangeException)
					{
						System.Console.WriteLine(argumentOutOfRangeException.Message);
						return;
					}
					catch
					{
						// TreeView might be disposed. Then exit this method to avoid error messages
						return;
					}

					// An empty document still gets a framed cell, so cell positions stay aligned
					// with m_previewNodes.
					if (doc == null)
					{
						// SEtup a doc to release memory on the figures doc
						doc = new QuarinoDocument(null, null, null);
					}

					// Layout
					doc.Calculator.ComputeExpressions(doc.Calculator.GetExpressions());

					Bitmap bmp = new Bitmap(Math.Max(m_previewWidth / row, 10), Math.Max(m_previewHeight / row, 10));
					Graphics graphics = Graphics.FromImage(bmp);
					graphics.Clear(Color.White);
					// Origin moves to the cell centre and the zoom shrinks with the grid, e.g. row
					// 3 gives 0.7 / 3 ≈ 0.233.
					graphics.TranslateTransform(m_previewWidth / (float) row / 2f, m_previewHeight / (float) row / 2f);
					graphics.ScaleTransform(m_scale/row, m_scale/row);

					IGraphics igraphics = new GDIGraphics(graphics, bmp, null, 0.5f, doc, false, 0, false, new Matrix());
					doc.Draw(igraphics, false);
					doc = null;

					graphics.Flush();

					// Calculate postition
					float x = (count % row) * (m_previewWidth / row);
					float y = (float) Math.Floor(count /(double) row) * (m_previewHeight / row);
					backGraphics.DrawImage(bmp, x, y);
					// The frame starts one pixel up and left so neighbouring cells share border
					// lines.
					backGraphics.DrawRectangle(Pens.Black, x-1, y-1, bmp.Width, bmp.Height);

					bmp.Dispose();

					backGraphics.Flush();

					// Intermediate repaints are skipped while the tree is updating; DoEvents lets
					// pending messages run between figures.
					if (m_updating == 0)
						InvokePreviewBoxRefresh();

					Application.DoEvents();

					count++;
				}
			}
			backGraphics.Flush();
			// Final repaint so the last cell appears even when intermediate ones were skipped.
			InvokePreviewBoxRefresh();
		}

		private void InvokePreviewBoxRefresh()
		{
			// Once stopping is requested no repaint is posted.
			if (!m_runPreview)
				return;

			// BeginInvoke returns without waiting; a blocking Invoke would hang while the UI
			// thread sits in Join on this thread.
			previewBox.BeginInvoke(new PreviewBoxRefreshDelegate(PreviewBoxRefresh));
		}

		private void PreviewBoxRefresh()
		{
			previewBox.Refresh();
		}

		/// <summary>
		/// Draws one figure synchronously on the UI thread; a version mismatch warns and continues
		/// with an empty figure, while any other open failure clears the selection and returns.
		/// </summary>
		private void Preview(string filename)
		{
			m_backBuffer = null;

			// Show wait cursor
			Cursor = Cursors.WaitCursor;
																					   
			// Open the Stickman to preview
			QuarinoDocument doc = null;
			try 
			{
				doc = m_figureLibrary.OpenFigure(filename);
			}
			catch (QuarinoDocument.NotThisVersionException nvf)
			{
				MessageBox.Show(Language.AddStickman.TO_OLD1+".\r\n"+Language.AddStickman.TO_OLD2+" http://www.figurestudio.example");
				System.Console.WriteLine(nvf.Message);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.GetType().FullName+": "+e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				m_selectedFilename = null;
				m_doc = null;
				Cursor = Cursors.Default;
				return;
			}

			// If doc is null, it is an empty stickman
			if (doc == null)
			{
				doc = new QuarinoDocument(null, null, null);
			}

			// Set the name
			filenameLabel.Text = Path.GetFileNameWithoutExtension(filename);
			// Selection format per library kind: for a package "Animals" and path "Dogs\Dog.cif"
			// it is "Animals:\Dogs\Dog.cif"; for a local library it is the node tag; for an online
			// library it is the path itself.
			if (m_figureLibrary.IsUsingFigurePackage)
			{
				m_selectedFilename = m_package+":\\"+filename;
			}
			else if (m_figureLibrary.IsUsingLocalLibrary == true)
			{
				m_selectedFilename = (string) stickmansTree.SelectedNode.Tag;
			}
			else if (m_figureLibrary.IsUsingOnlineLibrary == true)
			{
				m_selectedFilename = filename;
			}

			// Copy doc - the number of bodyparts can be big!!!
			m_doc = doc.Copy();
	
			// Layout doc
			doc.Calculator.ComputeExpressions(doc.Calculator.GetExpressions());
			
			// This bitmap becomes previewBox.Image and is disposed on the next tree selection.
			Bitmap bmp = new Bitmap(Math.Max(previewBox.Width, 10), Math.Max(previewBox.Height, 10));
			Graphics graphics = Graphics.FromImage(bmp);
			graphics.TranslateTransform(previewBox.Width/2f, previewBox.Height/2f);
			graphics.ScaleTransform(m_scale, m_scale);

			graphics.Clear(Color.White);

			IGraphics igraphics = new GDIGraphics(graphics, bmp, null, 0.5f, doc, false, 0, false, new Matrix());

			doc.Draw(igraphics, false);
			graphics.Flush();

			// Show preview
			previewBox.Image = bmp;

			// Restore cursor
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Cleans up the preview thread
		/// </summary>
		private void AddStickmanForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stops the thread before closing the library it opens figures through.
			CultureThread previewThread = m_previewThread;
			if (previewThread != null)
			{
				m_runPreview = false;
				previewThread.Join();
			}
			
			m_figureLibrary.Close();
		}

		private void packageListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The thread is stopped before m_package changes and the tree is rebuilt.
			CultureThread previewThread = m_previewThread;
			if (previewThread != null)
			{
				m_runPreview = false;
				previewThread.Join();
			}

			m_package = (string) packageListBox.SelectedItem;
			RefreshPackage();
		}

		/// <summary>
		/// Maps a click to a grid cell with the renderer's formulas; selecting that node raises
		/// AfterSelect, which previews the single figure.
		/// </summary>
		private void previewBox_Click(object sender, System.EventArgs e)
		{
			Point location = previewBox.PointToClient(Cursor.Position);
			
			if (stickmansTree.SelectedNode != null && stickmansTree.SelectedNode.Tag == null && m_previewWidth != 0 && m_previewHeight != 0 && m_previewNodes != null)
			{
				// Calculate the size of each stickman in the preview.
				int row = (int) Math.Ceiling(Math.Sqrt((double) m_previewNodes.Count)); 
				
				for (int i = 0; i <= m_previewNodes.Count-1; i++)
				{
					float x = (i % row) * (m_previewWidth / row);
					float y = (float) Math.Floor(i /(double) row) * (m_previewHeight / row);
				
					// Cell bounds are half-open, so a point on a shared edge belongs to the right
					// or lower cell.
					if ((location.X >= x && location.Y >= y) && (location.X < (x+m_previewWidth / row) && location.Y < (y+m_previewHeight / row)))
					{
						stickmansTree.SelectedNode = (TreeNode) m_previewNodes[i];
						m_drawSelectRect = false;
						break;
					}
				}
			}
		}

		private void previewBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_backBuffer != null)
			{
				e.Graphics.DrawImage(m_backBuffer, 0, 0);
			}

			if (m_drawSelectRect)
			{
				// Shrinking by the 3-pixel pen width keeps the frame inside the cell.
				e.Graphics.DrawRectangle(new Pen(Color.DarkBlue, 3), m_selectRect.X, m_selectRect.Y, m_selectRect.Width-3, m_selectRect.Height-3);
				previewBox.Cursor = Cursors.Hand;
			}
			else
			{
				previewBox.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Frames the figure under the pointer in the folder preview, the cell a click would choose.
		/// </summary>
		private void previewBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool drawSelectRect = false;
			if (stickmansTree.SelectedNode != null && stickmansTree.SelectedNode.Tag == null && m_previewWidth != 0 && m_previewHeight != 0 && m_previewNodes != null && m_previewNodes.Count > 0)
			{
				int row = (int) Math.Ceiling(Math.Sqrt((double) m_previewNodes.Count));
				int column = e.X / (m_previewWidth / row);
				int line = e.Y / (m_previewHeight / row);
				int i = line * row + column;
				// The index check leaves empty trailing cells unframed, e.g. cell 5 when only 5
				// figures fill a 3 × 3 grid.
				if (column < row && i < m_previewNodes.Count)
				{
					m_selectRect = new RectangleF(column * (m_previewWidth / row), line * (m_previewHeight / row), m_previewWidth / row, m_previewHeight / row);
					drawSelectRect = true;
				}
			}
			// Repaints only when a frame is shown or must be removed, not on every move over blank
			// space.
			if (drawSelectRect || m_drawSelectRect)
			{
				m_drawSelectRect = drawSelectRect;
				previewBox.Refresh();
			}
		}

		private void previewBox_MouseLeave(object sender, System.EventArgs e)
		{
			// Removes the frame once the pointer leaves the box.
			m_drawSelectRect = false;
			previewBox.Refresh();
		}

		/// <summary>
		/// Opens a web page through the shell; failures to start it are ignored.
		/// </summary>
		private void tipLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (m_tipAction == TIP_ACTION.OFFLINE_LIBRARY || m_tipAction == TIP_ACTION.MORE_FIGURES) 
			{
				try
				{
					Process.Start("http://www.figurestudio.example/packages.html");
				}
				catch
				{
				}
			}
		}

		private void newLibraryMenuItem_Click(object sender, EventArgs e)
		{
			// The InputBox returns an empty string on cancel, which the blank-name test rejects.
			string name = Microsoft.VisualBasic.Interaction.InputBox("Type Library Name", "New Library", "MyLibrary", -1, -1);
			if (name != null && name.Trim().Equals("") == false)
			{
				try
				{
					string appFolder = Utils.StickmanFolder();

					// Create Package folder
					string targetFolder = appFolder+"\\packages\\"+name;
					// The new folder under "packages" is opened in the shell, and the combo is
					// refreshed so the library appears.
					Directory.CreateDirectory(targetFolder);					

					System.Diagnostics.Process.Start(targetFolder);
					
					RefreshPackageList();
				}
				catch (Exception exception)
				{
					MessageBox.Show(this, exception.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void openFolderLibraryMenuItem_Click(object sender, EventArgs e)
		{
			string name = (string) packageListBox.SelectedItem;
			// Only bracketed entries map to folders; "[MyLibrary]" opens packages\MyLibrary.
			if (name != null && name.StartsWith("["))
			{
				try
				{
					name = name.Replace("[", "").Replace("]", "");
					string appFolder = Utils.StickmanFolder();

					string targetFolder = appFolder+"\\packages\\"+name;

					System.Diagnostics.Process.Start(targetFolder);
				}
				catch (Exception exception)
				{
					MessageBox.Show(this, exception.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
