/*
 * Shows the folders and files under a root folder as a tree beside a startup screen, and launches
 * documents, folders or new scenes from it. On load, the root folder is created if it is absent
 * and a FileSystemWatcher is started over it. Each create, delete or rename below the root
 * rebuilds the whole tree through InvokeRefreshData. RefreshData and SubRefreshData walk the
 * folders recursively, tagging each node with a FolderTag or FileTag and adding one shell icon per
 * file. Opening a node, choosing a menu item or answering a startup screen request starts this
 * executable with arguments, or hands the path to the shell, while the title reads "Loading...".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using vbAccelerator.Components.Shell;
using RefreshLib;


namespace Browser
{
	public class BrowserForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView filesTreeView;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.ContextMenu newContextMenu;
		private System.Windows.Forms.MenuItem newAnimationMenuItem;
		private System.Windows.Forms.MenuItem newFigureMenuItem;
		private System.Windows.Forms.Button newFileButton;
		private System.Windows.Forms.Button hideButton;
		private System.Windows.Forms.Button openFileButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private RefreshLib.RefreshGraph m_refreshGraph;
		/// <summary>
		/// Stays null until RootFolder sets it or the Load handler falls back to stickman\folders
		/// under application data; RefreshData needs one of these first.
		/// </summary>
		private string m_rootFolder = null;
		private StartupScreenForm m_startupScreen;
		/// <summary>
		/// Only Created, Deleted and Renamed are handled, so edits to a file's contents do not
		/// rebuild the tree.
		/// </summary>
		private System.IO.FileSystemWatcher m_foldersWatcher;

		public BrowserForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Slot 0 holds the folder icon from the resources' image list; where that art is
			// missing, a blank picture stands in for it.
			if (images.Images.Count == 0)
				images.Images.Add(new Bitmap(16, 16));

			m_refreshGraph = new RefreshGraph();
			m_startupScreen = new StartupScreenForm();
			
			// With the tree at x 8 and 168 wide and the 760 by 478 client size, the screen lands
			// at left 184, width 560, top 8 and height 462, keeping an 8 pixel gap and 16 pixel
			// margins.
			m_startupScreen.Left = filesTreeView.Left + filesTreeView.Width + 8;
			m_startupScreen.Width = ClientRectangle.Width - m_startupScreen.Left - 16;
			m_startupScreen.Top = 8;
			m_startupScreen.Height = ClientRectangle.Height - 16;
			m_startupScreen.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

            this.Controls.Add(m_startupScreen);
			m_startupScreen.NewScene += new StartupScreenForm.NewSceneEventHandler(m_startupScreen_NewScene);
			m_startupScreen.OpenScene += new StartupScreenForm.OpenSceneEventHandler(m_startupScreen_OpenScene);

			m_startupScreen.Show();
			m_startupScreen.LoadNews();
			m_startupScreen.Refresh();

			m_startupScreen.RefreshData();
		}

				/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrowserForm));
            this.filesTreeView = new System.Windows.Forms.TreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.newContextMenu = new System.Windows.Forms.ContextMenu();
            this.newAnimationMenuItem = new System.Windows.Forms.MenuItem();
            this.newFigureMenuItem = new System.Windows.Forms.MenuItem();
            this.newFileButton = new System.Windows.Forms.Button();
            this.hideButton = new System.Windows.Forms.Button();
            this.openFileButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // filesTreeView
            // 
            this.filesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left)));
            this.filesTreeView.FullRowSelect = true;
            this.filesTreeView.HideSelection = false;
            this.filesTreeView.ImageList = this.images;
            this.filesTreeView.Location = new System.Drawing.Point(8, 40);
            this.filesTreeView.Name = "filesTreeView";
            this.filesTreeView.Size = new System.Drawing.Size(168, 432);
            this.filesTreeView.TabIndex = 0;
            this.filesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.filesTreeView_AfterSelect);
            this.filesTreeView.DoubleClick += new System.EventHandler(this.filesTreeView_DoubleClick);
            // 
            // images
            // 
            this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.images.ImageSize = new System.Drawing.Size(16, 16);
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // newContextMenu
            // 
            this.newContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                            this.newAnimationMenuItem,
                                                                                            this.newFigureMenuItem});
            // 
            // newAnimationMenuItem
            // 
            this.newAnimationMenuItem.Index = 0;
            this.newAnimationMenuItem.Text = "Animation...";
            this.newAnimationMenuItem.Click += new System.EventHandler(this.newAnimationMenuItem_Click);
            // 
            // newFigureMenuItem
            // 
            this.newFigureMenuItem.Index = 1;
            this.newFigureMenuItem.Text = "Figure...";
            this.newFigureMenuItem.Click += new System.EventHandler(this.newFigureMenuItem_Click);
            // 
            // newFileButton
            // 
            this.newFileButton.BackColor = System.Drawing.SystemColors.Control;
            this.newFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.newFileButton.Location = new System.Drawing.Point(8, 8);
            this.newFileButton.Name = "newFileButton";
            this.newFileButton.Size = new System.Drawing.Size(56, 23);
            this.newFileButton.TabIndex = 3;
            this.newFileButton.Text = "New";
            this.newFileButton.Click += new System.EventHandler(this.newFileButton_Click);
            // 
            // hideButton
            // 
            this.hideButton.BackColor = System.Drawing.SystemColors.Control;
            this.hideButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.hideButton.Location = new System.Drawing.Point(120, 8);
            this.hideButton.Name = "hideButton";
            this.hideButton.Size = new System.Drawing.Size(56, 23);
            this.hideButton.TabIndex = 2;
            this.hideButton.Text = "Hide";
            this.hideButton.Click += new System.EventHandler(this.hideButton_Click);
            // 
            // openFileButton
            // 
            this.openFileButton.BackColor = System.Drawing.SystemColors.Control;
            this.openFileButton.Enabled = false;
            this.openFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openFileButton.Location = new System.Drawing.Point(64, 8);
            this.openFileButton.Name = "openFileButton";
            this.openFileButton.Size = new System.Drawing.Size(56, 23);
            this.openFileButton.TabIndex = 1;
            this.openFileButton.Text = "Open";
            this.openFileButton.Click += new System.EventHandler(this.openFileButton_Click);
            // 
            // BrowserForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(760, 478);
            this.Controls.Add(this.newFileButton);
            this.Controls.Add(this.hideButton);
            this.Controls.Add(this.openFileButton);
            this.Controls.Add(this.filesTreeView);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 200);
            this.Name = "BrowserForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stickman Browser";
            this.Load += new System.EventHandler(this.BrowserForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.BrowserForm_Closing);
            this.Resize += new System.EventHandler(this.BrowserForm_Resize);
            this.ResumeLayout(false);

        }
		#endregion

		private void BrowserForm_Load(object sender, System.EventArgs e)
		{
			if (m_rootFolder == null)
			{
				m_rootFolder = System.Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData )
					+ @"\stickman\folders";
			}

			try
			{
				// Create folder if it doesn't exist
				if ( ! System.IO.Directory.Exists(m_rootFolder) )
					System.IO.Directory.CreateDirectory(m_rootFolder);
				
				// Create folder watcher
				m_foldersWatcher = new FileSystemWatcher(m_rootFolder);
				m_foldersWatcher.Created += new FileSystemEventHandler(m_foldersWatcher_Created);
				m_foldersWatcher.Deleted += new FileSystemEventHandler(m_foldersWatcher_Deleted);
				m_foldersWatcher.Renamed += new RenamedEventHandler(m_foldersWatcher_Renamed);
				m_foldersWatcher.IncludeSubdirectories = true;
				m_foldersWatcher.EnableRaisingEvents = true;
			}
			catch (System.Exception ex)
			{
				// A failure creating the folder or starting the watcher is reported and the form
				// is asked to close.
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK,
					MessageBoxIcon.Error);
				Close();
			}
			
			// Refresh data
			RefreshData();
		}


		public void RefreshData()
		{
			// Index 0 is the folder icon shared by every folder node; only it is kept, because
			// SubRefreshData adds a fresh icon per file on each rebuild and the list would
			// otherwise keep growing.
			Image icon = images.Images[0];
			images.Images.Clear();
			images.Images.Add(icon);


			filesTreeView.Nodes.Clear();
			TreeNodeCollection nodes = filesTreeView.Nodes;
			SubRefreshData(m_rootFolder, nodes);
		}

	
		private void SubRefreshData(string folder, TreeNodeCollection nodes)
		{
			// This listing runs before the try, so an error here is not caught in this call and
			// goes to the caller.
			string[] subfolders = Directory.GetDirectories(folder);

			try
			{
				// Add the subfolders and thier subfolders
				foreach (string subfolder in subfolders)
				{
					TreeNode newNode = new TreeNode();
					FolderTag tag = new FolderTag(subfolder);
					newNode.Text = tag.Name;
					newNode.Tag = tag;
					newNode.SelectedImageIndex = 0;
					newNode.ImageIndex = 0;
					nodes.Add(newNode);
					SubRefreshData(subfolder, newNode.Nodes);
				}

				// Add the files in this folder
				string[] fileList = Directory.GetFiles(folder);
				foreach (string filename in fileList)
				{
					// Skips names ending in ".db" or ".ini"; the test is case sensitive, so a name
					// ending in ".DB" still shows.
					if (!filename.EndsWith(".db") && !filename.EndsWith(".ini"))
					{
						TreeNode newNode = new TreeNode();
						FileTag tag = new FileTag(filename);
						newNode.Text = tag.Name;
						newNode.Tag = tag;

						// Add an image for it
						FileIcon fileIcon = new FileIcon(filename); 
						// Icons are appended in the order files are met across the whole tree:
						// after RefreshData the first file gets index 1, the second index 2, and
						// so on.
						images.Images.Add(fileIcon.ShellIcon);

						newNode.SelectedImageIndex = images.Images.Count - 1;
						newNode.ImageIndex = images.Images.Count - 1;

						nodes.Add(newNode);
					}
				}
			}
			catch (System.Exception e)
			{
				// Errors are only written to the console; nodes already added stay in the tree.
				Console.WriteLine(e);
			}
		}

		

		private class FileTag
		{
			private string m_filename;
			public FileTag(string filename)
			{
				m_filename = filename;
			}

			public string Filename
			{
				get {
					return m_filename; }

				set {
					m_filename = value; }
			}


			public string Name
			{
				get {
					return Path.GetFileName(m_filename);
				}
			}
		}


		/// <summary>
		/// Name keeps only the last part of the path, so "C:\a\b" shows as "b".
		/// </summary>
		private class FolderTag
		{
			private string m_folder;
			public FolderTag(string folder)
			{
				m_folder = folder;
			}

			public string Folder
			{
				get {
					return m_folder; }

				set {
					m_folder = value; }
			}


			public string Name
			{
				get {
					return Path.GetFileName(m_folder);
				}
			}
		}

		private void filesTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			RefreshButtonEnabled();
		}

		private void filesTreeView_DoubleClick(object sender, System.EventArgs e)
		{
			if (filesTreeView.SelectedNode != null)
			{
				// Double clicks open file nodes only; folders open through the Open button.
				if (filesTreeView.SelectedNode.Tag is FileTag)
					OpenSelectedNode();
			}
		}
		
		private void m_startupScreen_NewScene(object sender, EventArgs evt)
		{
			// Reuses the Animation... item, so both routes run the same launch code.
			newAnimationMenuItem.PerformClick();
		}


		private void m_startupScreen_OpenScene(object sender, EventArgs evt)
		{
			this.Text = "Loading...";
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			try
			{
				string programPath = Application.ExecutablePath;
				// The title is restored once the process has started, not once it has loaded.
				Process.Start(programPath, "\"-stickman\" \"-open\"");
			}
			catch (System.Exception e)
			{
				MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			RefreshWindowTitle();
			this.Cursor =System.Windows.Forms.Cursors.Default;
		}


		private delegate void RefreshDataDelegate();

		private void BrowserForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IxlaNex.Pictures.Close();
			// Ends the whole process with exit code 0, not just this form.
			Environment.Exit(0);
		}

		private void openFileButton_Click(object sender, System.EventArgs e)
		{
			OpenSelectedNode();
		}

		// Opens a selected node.  If the node is an element file, it opens the
		// main Stickman program.  If its a folder, it opens an explorer window
		// to the folder
		public void OpenSelectedNode()
		{
			TreeNode node = filesTreeView.SelectedNode;
			if (node != null)
			{
				if (node.Tag is FileTag)
				{
					FileTag fileTag = (FileTag)node.Tag;
					string filename = fileTag.Filename;

					// Files with these endings are opened by this executable with the quoted path
					// as the argument; any other file goes to the shell, which picks the program
					// registered for its type.
					if (filename.EndsWith(".stdoc") || 
						filename.EndsWith(".st4") || 
						filename.EndsWith(".quarino"))
					{
						this.Text = "Loading...";
						this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
						try
						{
							string programPath = Application.ExecutablePath;
							Process.Start(programPath, "\"" + filename + "\"");

						}
						catch (System.Exception ex)
						{
							MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						this.Cursor = Cursors.Default;
						RefreshWindowTitle();
					}
					else
					{
						this.Text = "Loading...";
						try
						{
							Process.Start(filename);
						}
						catch (System.Exception ex)
						{
							MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						RefreshWindowTitle();
					}
				}
				else if (node.Tag is FolderTag)
				{
					FolderTag folderTag = (FolderTag)node.Tag;
					try
					{
						Process.Start(folderTag.Folder);
					}
					catch (System.Exception e)
					{
						MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
					}
				}
			}
		}



		public void RefreshWindowTitle()
		{
			this.Text = "Stickman Browser";
		}


		public void InvokeRefreshData()
		{
			// FileSystemWatcher raises its events on a worker thread, and the tree and image list
			// must be changed on the form's own thread; Invoke waits there until the rebuild is
			// done.
			if (this.InvokeRequired)
			{
				// It's on a different thread, so use Invoke
				RefreshDataDelegate del = new RefreshDataDelegate(RefreshData);
				this.Invoke( del, new object[] {} );
			}
			else 
			{
				// It's on the same thread, no need for Invoke
				RefreshData();
			}
		}


		private void m_foldersWatcher_Created(object sender, System.IO.FileSystemEventArgs e)
		{
			// Each event rebuilds the whole tree, so a burst of changes causes one full rebuild
			// per event.
			InvokeRefreshData();
		}

		private void m_foldersWatcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
		{
			InvokeRefreshData();
		}

		private void m_foldersWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
		{
			InvokeRefreshData();
		}

		private void hideButton_Click(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}

		public void RefreshButtonEnabled()
		{
			// Any selection enables Open, whether folder or file.
			openFileButton.Enabled = ( filesTreeView.SelectedNode != null );
			if (openFileButton.Enabled)
				openFileButton.BackColor = Color.PowderBlue;
			else
				openFileButton.BackColor = SystemColors.Control;
		}

		private void newFileButton_Click(object sender, System.EventArgs e)
		{
			// ContextMenu.Show takes a position in the button's coordinates, so the screen cursor
			// is converted and the menu appears at the cursor.
			Point point = newFileButton.PointToClient(Cursor.Position);
			newContextMenu.Show(newFileButton, point);
		}

		private void newAnimationMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Text = "Loading...";
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			try
			{
				string programPath = Application.ExecutablePath;

				Process.Start(programPath, "\"-stickman\"" );
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			this.Cursor = Cursors.Default;
			RefreshWindowTitle();	
		}

		private void newFigureMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Text = "Loading...";
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			try
			{
				string programPath = Application.ExecutablePath; 

				Process.Start(programPath, "\"-quarino\"" );
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			this.Cursor = Cursors.Default;
			RefreshWindowTitle();		
		}

		private void BrowserForm_Resize(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Read in the Load handler, so it must be set before the form is shown to replace the
		/// default folder.
		/// </summary>
		public string RootFolder
		{
			get {
				return m_rootFolder;
			}
			set {
				m_rootFolder = value;
			}
		}

	}
}
