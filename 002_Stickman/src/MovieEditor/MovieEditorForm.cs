/*
 * Main editor window that builds a movie from a strip of video clips, saves and opens it as a
 * line-based project file, and renders the strip into one video file. The constructor builds the
 * designer controls, creates the SaveLogicManager with this form, subscribes to the undo manager
 * and lays out the strip. Load then gives the strip this form as its App and resets to an empty
 * document. Most handlers return at once while strip.IsDoingSomething is true. Toolbar buttons and
 * several menu items only forward to other handlers through PerformClick. The undo event and the
 * undo and redo handlers append an action description to the title that RefreshTitle rebuilds from
 * m_fileName.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using UndoHandling;
using IxlaNex;
using static IxlaNex.Language;
using System.Diagnostics;

namespace MovieEditor
{
	/// <summary>
	/// Main window of the movie editor.
	/// </summary>
	public class MovieEditorForm : System.Windows.Forms.Form, IFileApp
	{
		private MovieStripControl strip;
		private System.Windows.Forms.Button cmdAddClip;
		private System.Windows.Forms.Button exportMovieButton;
		private System.Windows.Forms.Button refreshButton;
		private System.Windows.Forms.ToolBar toolBar;
		internal System.Windows.Forms.ImageList ImageList1;
		private System.Windows.Forms.ToolBarButton newToolbarButton;
		private System.Windows.Forms.ToolBarButton openToolbarButton;
		private System.Windows.Forms.ToolBarButton saveToolbarButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton undoToolbarButton;
		private System.Windows.Forms.ToolBarButton redoToolbarButton;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem fileMenuItem;
		private System.Windows.Forms.MenuItem editMenuItem;
		private System.Windows.Forms.MenuItem newMenuItem;
		private System.Windows.Forms.MenuItem openMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem saveMenuItem;
		private System.Windows.Forms.MenuItem saveAsMenuItem;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.MenuItem importMenuItem;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem importClipsMenuItem;
		private System.Windows.Forms.MenuItem undoMenuItem;
		private System.Windows.Forms.MenuItem redoMenuItem;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton helpToolbarButton;
		private System.Windows.Forms.ToolBarButton webToolbarButton;
		private System.Windows.Forms.MenuItem helpMenuItem;
		private System.Windows.Forms.MenuItem tutorialsMenuItem;
		private System.Windows.Forms.MenuItem websiteMenuItem;
		private System.Windows.Forms.MenuItem exportMenuItem;
		private System.Windows.Forms.MenuItem renderMenuItem;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown framesPerSecondNumeric;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Path of the current project, or null while the document is untitled.
		/// </summary>
		string m_fileName;
		/// <summary>
		/// Undo history shared by clip adds and by the undo and redo handlers; InitDocument clears
		/// it.
		/// </summary>
		UndoManager m_undoManager = new UndoManager();

		//SaveLogicManager
		SaveLogicManager m_saveLogicManager;

		public MovieEditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Gets this form so it can reach Filter, Filename and the save and open methods when
			// asked whether saving, opening, new or exit may go ahead.
			m_saveLogicManager = new SaveLogicManager(this);

			// Events Subscription
			m_undoManager.AddedUndoAction +=new EventHandler(m_undoManager_AddedUndoAction);

			// The strip is created after InitializeComponent so its bounds can come from the
			// toolbar and Add Clip button already placed there.
			this.strip = new MovieStripControl();
			this.strip.Top = this.toolBar.Bottom+8;
			this.strip.Left = this.toolBar.Left;
			this.strip.Width = this.toolBar.Width;
			// With the designer values (toolbar Bottom 50, button Top 168) this gives Top 58 and
			// Height 168 - 16 - 50 = 102.
			this.strip.Height = this.cmdAddClip.Top-16-this.toolBar.Bottom;
			// Not anchored to the bottom, so the height stays fixed while the width follows the
			// form.
			this.strip.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

			this.Controls.Add(this.strip);
			this.Visible = true;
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (MovieEditorForm));
			this.cmdAddClip = new System.Windows.Forms.Button();
			this.exportMovieButton = new System.Windows.Forms.Button();
			this.refreshButton = new System.Windows.Forms.Button();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.newToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.openToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.saveToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.undoToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.redoToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.helpToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.webToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.fileMenuItem = new System.Windows.Forms.MenuItem();
			this.newMenuItem = new System.Windows.Forms.MenuItem();
			this.openMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.saveMenuItem = new System.Windows.Forms.MenuItem();
			this.saveAsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.importMenuItem = new System.Windows.Forms.MenuItem();
			this.importClipsMenuItem = new System.Windows.Forms.MenuItem();
			this.exportMenuItem = new System.Windows.Forms.MenuItem();
			this.renderMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.exitMenuItem = new System.Windows.Forms.MenuItem();
			this.editMenuItem = new System.Windows.Forms.MenuItem();
			this.undoMenuItem = new System.Windows.Forms.MenuItem();
			this.redoMenuItem = new System.Windows.Forms.MenuItem();
			this.helpMenuItem = new System.Windows.Forms.MenuItem();
			this.tutorialsMenuItem = new System.Windows.Forms.MenuItem();
			this.websiteMenuItem = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.framesPerSecondNumeric = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// cmdAddClip
			// 
			this.cmdAddClip.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.cmdAddClip.BackColor = System.Drawing.SystemColors.Control;
			this.cmdAddClip.Location = new System.Drawing.Point(8, 168);
			this.cmdAddClip.Name = "cmdAddClip";
			this.cmdAddClip.TabIndex = 1;
			this.cmdAddClip.Text = "Add Clip...";
			this.cmdAddClip.Click += new System.EventHandler(this.cmdAddClip_Click);
			// 
			// exportMovieButton
			// 
			this.exportMovieButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.exportMovieButton.BackColor = System.Drawing.SystemColors.Control;
			this.exportMovieButton.Location = new System.Drawing.Point(448, 168);
			this.exportMovieButton.Name = "exportMovieButton";
			this.exportMovieButton.TabIndex = 5;
			this.exportMovieButton.Text = "Export...";
			this.exportMovieButton.Click += new System.EventHandler(this.exportMovieButton_Click);
			// 
			// refreshButton
			// 
			this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.refreshButton.BackColor = System.Drawing.SystemColors.Control;
			this.refreshButton.Location = new System.Drawing.Point(88, 168);
			this.refreshButton.Name = "refreshButton";
			this.refreshButton.TabIndex = 2;
			this.refreshButton.Text = "Refresh";
			this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
			// 
			// toolBar
			// 
			this.toolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.newToolbarButton,
																					   this.openToolbarButton,
																					   this.saveToolbarButton,
																					   this.toolBarButton1,
																					   this.undoToolbarButton,
																					   this.redoToolbarButton,
																					   this.toolBarButton2,
																					   this.helpToolbarButton,
																					   this.webToolbarButton});
			this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.ImageList1;
			this.toolBar.Location = new System.Drawing.Point(8, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(512, 50);
			this.toolBar.TabIndex = 0;
			this.toolBar.Wrappable = false;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// newToolbarButton
			// 
			this.newToolbarButton.ImageIndex = 2;
			this.newToolbarButton.Text = "New";
			this.newToolbarButton.ToolTipText = "New Movie";
			// 
			// openToolbarButton
			// 
			this.openToolbarButton.ImageIndex = 3;
			this.openToolbarButton.Text = "Open";
			// 
			// saveToolbarButton
			// 
			this.saveToolbarButton.ImageIndex = 4;
			this.saveToolbarButton.Text = "Save";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// undoToolbarButton
			// 
			this.undoToolbarButton.ImageIndex = 0;
			this.undoToolbarButton.Text = "Undo";
			// 
			// redoToolbarButton
			// 
			this.redoToolbarButton.ImageIndex = 1;
			this.redoToolbarButton.Text = "Redo";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// helpToolbarButton
			// 
			this.helpToolbarButton.ImageIndex = 5;
			this.helpToolbarButton.Text = "Help";
			// 
			// webToolbarButton
			// 
			this.webToolbarButton.ImageIndex = 6;
			this.webToolbarButton.Text = "Web";
			// 
			// ImageList1
			// 
			this.ImageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ImageList1.ImageSize = new System.Drawing.Size(24, 24);
			this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
			this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.fileMenuItem,
																					  this.editMenuItem,
																					  this.helpMenuItem});
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.Index = 0;
			this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.newMenuItem,
																						 this.openMenuItem,
																						 this.menuItem1,
																						 this.saveMenuItem,
																						 this.saveAsMenuItem,
																						 this.menuItem3,
																						 this.importMenuItem,
																						 this.exportMenuItem,
																						 this.menuItem4,
																						 this.exitMenuItem});
			this.fileMenuItem.Text = "File";
			// 
			// newMenuItem
			// 
			this.newMenuItem.Index = 0;
			this.newMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.newMenuItem.Text = "New";
			this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
			// 
			// openMenuItem
			// 
			this.openMenuItem.Index = 1;
			this.openMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.openMenuItem.Text = "Open...";
			this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// saveMenuItem
			// 
			this.saveMenuItem.Index = 3;
			this.saveMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.saveMenuItem.Text = "Save";
			this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
			// 
			// saveAsMenuItem
			// 
			this.saveAsMenuItem.Index = 4;
			this.saveAsMenuItem.Text = "Save As...";
			this.saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 5;
			this.menuItem3.Text = "-";
			// 
			// importMenuItem
			// 
			this.importMenuItem.Index = 6;
			this.importMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.importClipsMenuItem});
			this.importMenuItem.Text = "Import";
			// 
			// importClipsMenuItem
			// 
			this.importClipsMenuItem.Index = 0;
			this.importClipsMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			this.importClipsMenuItem.Text = "Clips...";
			this.importClipsMenuItem.Click += new System.EventHandler(this.importClipsMenuItem_Click);
			// 
			// exportMenuItem
			// 
			this.exportMenuItem.Index = 7;
			this.exportMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.renderMenuItem});
			this.exportMenuItem.Text = "Export";
			// 
			// renderMenuItem
			// 
			this.renderMenuItem.Index = 0;
			this.renderMenuItem.Text = "Movie...";
			this.renderMenuItem.Click += new System.EventHandler(this.renderMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 8;
			this.menuItem4.Text = "-";
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 9;
			this.exitMenuItem.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.exitMenuItem.Text = "Exit";
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Index = 1;
			this.editMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.undoMenuItem,
																						 this.redoMenuItem});
			this.editMenuItem.Text = "Edit";
			// 
			// undoMenuItem
			// 
			this.undoMenuItem.Index = 0;
			this.undoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.undoMenuItem.Text = "Undo";
			this.undoMenuItem.Click += new System.EventHandler(this.undoMenuItem_Click);
			// 
			// redoMenuItem
			// 
			this.redoMenuItem.Index = 1;
			this.redoMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.redoMenuItem.Text = "Redo";
			this.redoMenuItem.Click += new System.EventHandler(this.redoMenuItem_Click);
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Index = 2;
			this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.tutorialsMenuItem,
																						 this.websiteMenuItem});
			this.helpMenuItem.Text = "Help";
			// 
			// tutorialsMenuItem
			// 
			this.tutorialsMenuItem.Index = 0;
			this.tutorialsMenuItem.Text = "Help...";
			this.tutorialsMenuItem.Click += new System.EventHandler(this.tutorialsMenuItem_Click);
			// 
			// websiteMenuItem
			// 
			this.websiteMenuItem.Index = 1;
			this.websiteMenuItem.Text = "Sample Vendor Website....";
			this.websiteMenuItem.Click += new System.EventHandler(this.websiteMenuItem_Click);
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label1.Location = new System.Drawing.Point(256, 168);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 23);
			this.label1.TabIndex = 3;
			this.label1.Text = "Frames Per Second";
			// 
			// framesPerSecondNumeric
			// 
			this.framesPerSecondNumeric.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.framesPerSecondNumeric.Location = new System.Drawing.Point(384, 168);
			this.framesPerSecondNumeric.Name = "framesPerSecondNumeric";
			this.framesPerSecondNumeric.Size = new System.Drawing.Size(48, 21);
			this.framesPerSecondNumeric.TabIndex = 4;
			this.framesPerSecondNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.framesPerSecondNumeric.Value = new System.Decimal(new int[] {
																				 25,
																				 0,
																				 0,
																				 0});
			// 
			// MovieEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(528, 183);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.framesPerSecondNumeric,
																		  this.label1,
																		  this.toolBar,
																		  this.refreshButton,
																		  this.exportMovieButton,
																		  this.cmdAddClip});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(536, 230);
			this.Name = "MovieEditorForm";
			this.Text = "Movie Editor";
			this.Load += new System.EventHandler(this.MovieEditorForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void MovieEditorForm_Load(object sender, System.EventArgs e)
		{
			StickmanLayout.Colors.SetImportantButton(this.exportMovieButton);		

			// App is set before InitDocument clears the strip.
			this.strip.App = this;
			InitDocument();
		}

		private void InitDocument()
		{
			// File name, strip and undo history are reset together so a new or about-to-be-opened
			// document starts empty and untitled.
			this.strip.Clear();
			this.m_fileName = null;
			this.m_undoManager.Clear();
			RefreshTitle();
		}

		private void cmdAddClip_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Video|*.avi;*.flv;*.mpeg;*.m4v;*.mp4;*.swf;*.mov;*.asf;*.vob";
			ofd.Multiselect = true;
			if (ofd.ShowDialog() == DialogResult.OK) {
				Cursor = Cursors.WaitCursor;
				string[] filenames = ofd.FileNames;
				// One undo entry covers the whole selection, named after the first chosen file
				// only.
				UndoSubUndoListAction undoAction = new UndoSubUndoListAction("Add Clip '" + System.IO.Path.GetFileName(filenames[0]) + "'");

				foreach (string filename in filenames) {
					strip.AddMovie(filename);

					// Each added file gets its own sub-undo inside the entry.
					undoAction.AddSubUndo(new AddClipSubUndo(filename,strip));
				}

				strip.Refresh();
				// The redraw is part of the entry so the strip is repainted when it is undone or
				// redone.
				undoAction.AddSubAction(new RefreshGraphicsSubAction(strip));

				Cursor = Cursors.Default;

				// Registered only after every selected clip has been added.
				m_undoManager.AddUndo(undoAction);
			}
		}

		private void exportMovieButton_Click(object sender, System.EventArgs e)
		{	
			if (strip.IsDoingSomething) return;

			if (strip.IsDoingSomething) return;


			// With an empty strip the user is told and nothing is rendered.
			if (strip.GetFiles().Length == 0)
			{
				MessageBox.Show(
					this,
					"No clips are added",
					"Can't Export Movie",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);

				
				return;
			} 

			//Render Movie
			int fps = (int)this.framesPerSecondNumeric.Value;

			SaveFileDialog sfd = new SaveFileDialog();

			sfd.Filter = "MPEG-4 (*.mp4)|*.mp4|Video for Windows (*.avi)|*.avi|QuickTime (*.mov)|*.mov|MPEG (*.mpeg)|*.mpeg|Flash Video (*.flv)|*.flv|ASF (*.asf)|*.asf|M4V (*.m4v)|*.m4v|VOB (*.vob)|*.vob|Flash (*.swf)|*.swf";
			if (sfd.ShowDialog() == DialogResult.OK) {
				RenderingForm renderForm; 

				//Put up the rendering form
				Cursor = Cursors.WaitCursor;
				// Disabling the form blocks input during the synchronous render; DoEvents lets the
				// rendering form paint before the blocking call.
				this.Enabled = false;

				renderForm = new RenderingForm();
				renderForm.Show();
				Application.DoEvents();

				//Render
				string[] filenames = strip.GetFiles();
				bool rendered = false;
				bool renderCrashed = false;
				// An exception leaves rendered false, so the error box shows and the method
				// returns before trying to open the output.
				try {
					rendered = Functions.RenderMovie(filenames,sfd.FileName,fps);
				} catch {
					renderCrashed = true;
				}
				Cursor = Cursors.Default;

				this.Enabled = true;
				renderForm.Close();

				if (renderCrashed) MessageBox.Show(
						this,
						"Rendering failed",
						"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);

				// A false result without an exception returns with no message.
				if (!rendered) return;

				try {
					// Opens the output with the program the shell associates with it; any failure
					// is ignored.
					System.Diagnostics.Process.Start(sfd.FileName);
				} catch {
				}
			}
		}

		private void refreshButton_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			Cursor = Cursors.WaitCursor;
			strip.RefreshGIFs();
			Cursor = Cursors.Default;
		}

		public UndoManager UndoManager { get { return m_undoManager; } }

		/// <summary>
		/// Example: m_fileName "C:\p\film.stmov" gives "Movie Editor 'film'"; null gives "Movie
		/// Editor 'untitled'".
		/// </summary>
		public void RefreshTitle()
		{
			string title = "Movie Editor";
			if (this.m_fileName == null) 
				title += " 'untitled'";
			else
				title += " '" + System.IO.Path.GetFileNameWithoutExtension(m_fileName) + "'";

			this.Text = title;
		}

		/// <summary>
		/// Writes a header line, then the clip paths between BEGIN SEQUENCE and END SEQUENCE, one
		/// per line; always returns true, and writer exceptions pass to the caller.
		/// </summary>
		public bool SaveDocument(string filename)
		{
			StreamWriter sw = new StreamWriter(filename);

			sw.WriteLine("STICKMAN MOVIE PROJECT");

			sw.WriteLine("BEGIN SEQUENCE");
			string[] filenames = strip.GetFiles();
			string dir = Path.GetDirectoryName(filename);
			foreach (string fn in filenames) {
				// A clip under the project folder is stored relative with a leading backslash:
				// project C:\p\a.stmov and clip C:\p\clips\x.avi give "\clips\x.avi".
				if (fn.StartsWith(dir)) sw.WriteLine("\\" + fn.Substring(dir.Length).TrimStart(Path.DirectorySeparatorChar));
				else sw.WriteLine(fn);
			}
			sw.WriteLine("END SEQUENCE");

			sw.Close();

			return true;
		}

		/// <summary>
		/// Reads the format SaveDocument writes; if either header line does not match, no clip is
		/// added and m_fileName is left unchanged, but the strip is still redrawn and the title
		/// refreshed.
		/// </summary>
		public void Open(string filename)
		{
			StreamReader sr = new StreamReader(filename);

			string line = sr.ReadLine().Trim();

			if (line == "STICKMAN MOVIE PROJECT") {
				line = sr.ReadLine().Trim();

				if (line == "BEGIN SEQUENCE") {
					string dir = Path.GetDirectoryName(filename);
					do {
						line = sr.ReadLine().Trim();

						// A leading backslash marks a relative path: "\clips\x.avi" is joined to
						// the project folder again; blank lines are skipped.
						if ((line != "")&&(line.StartsWith("\\"))) {
							strip.AddMovie(Path.Combine(dir, line.Substring(1)));
						} else if ((line != "")&&(line != "END SEQUENCE")) {
							strip.AddMovie(line);
						}

					} while (line != "END SEQUENCE");
					
					// The file name is taken only once the whole sequence has been read.
					m_fileName = filename;
				}
			}

			sr.Close();
			strip.RefreshGraphics();
			RefreshTitle();
		}

		private void saveMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			m_saveLogicManager.Required_Save();
		}

		/// <summary>
		/// Save and open are handled directly; the other buttons fire the matching menu item, which
		/// applies its own IsDoingSomething check.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (strip.IsDoingSomething) return;

			if (e.Button == saveToolbarButton)
				m_saveLogicManager.Required_Save();
			else if (e.Button == openToolbarButton)
				OpenAction();
			else if (e.Button == helpToolbarButton)
				tutorialsMenuItem.PerformClick();
			else if (e.Button == webToolbarButton)
				websiteMenuItem.PerformClick();
			else if (e.Button == newToolbarButton)
				newMenuItem.PerformClick();
			else if (e.Button == undoToolbarButton)
				undoMenuItem.PerformClick();
			else if (e.Button == redoToolbarButton)
				redoMenuItem.PerformClick();
			
		}

		private void OpenAction()
		{
			// The document is cleared before the file dialog, so cancelling the dialog leaves an
			// empty untitled document.
			if (m_saveLogicManager.Required_ContinueOpen()) {
				InitDocument();

				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = Filter;
				if (ofd.ShowDialog() == DialogResult.OK) {
					Open(ofd.FileName);
				}
			}
		}

		private void openMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			OpenAction();
		}

		private void tutorialsMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			// Opens the tutorials page through the shell; a failure is shown with its message
			// instead of propagating.
			try {
				Process.Start("http://www.sample-vendor.example/tutorials.html");
			} catch (Exception ex) {
				MessageBox.Show(
					this,
					ex.Message,
					Common.ERROR,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		private void websiteMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			try {
				Process.Start("http://www.sample-vendor.example");
			} catch (Exception ex) {
				MessageBox.Show(
					this,
					ex.Message,
					Common.ERROR,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		private void newMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			// Resets only when the save manager allows the current document to be left.
			if (m_saveLogicManager.Required_ContinueNew()) {
				InitDocument();
			}
		}

		#region IFileApp Members

		public string Filter
		{
			get { return "Movie Project (*.stmov)|*.stmov"; }
		}

		public string Filename
		{
			get
			{
				return this.m_fileName;
			}
			set
			{
				this.m_fileName = value;
			}
		}

		#endregion

		//Add Undo
		private void m_undoManager_AddedUndoAction(object sender, EventArgs e)
		{
			// LastAction is the entry just added, so the title reads, e.g., "Movie Editor
			// 'untitled' - Add Clip 'a.avi'".
			IUndoAction undoAction = m_undoManager.LastAction;

			RefreshTitle();
			this.Text += " - " + undoAction.Description;
		}

		private void undoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			// The title is set before Undo so it names the entry being undone; with no history
			// nothing happens.
			IUndoAction undoItem = m_undoManager.LastAction;

			if (undoItem != null) {
				RefreshTitle();
				this.Text += " - Undo " + undoItem.Description;
				m_undoManager.Undo();
			}
		}

		private void redoMenuItem_Click(object sender, System.EventArgs e)
		{
			if (strip.IsDoingSomething) return;

			// NextAction is the entry Redo will reapply; null means there is nothing to redo.
			IUndoAction redoItem = this.m_undoManager.NextAction;

			if (redoItem != null) {
				RefreshTitle();
				this.Text += " - Redo " + redoItem.Description;
				m_undoManager.Redo();
			}
		}

		private void strip_Load(object sender, System.EventArgs e)
		{

		}

		private void renderMenuItem_Click(object sender, System.EventArgs e)
		{
			//Render
			if (strip.IsDoingSomething) return;

			// Export from the menu runs the same path as the Export button.
			exportMovieButton.PerformClick();
		}

		private void saveAsMenuItem_Click(object sender, System.EventArgs e)
		{
			//Save As
			if (strip.IsDoingSomething) return;
			m_saveLogicManager.Required_SaveAs();
		}

		private void importClipsMenuItem_Click(object sender, System.EventArgs e)
		{
			//Import Clips
			if (strip.IsDoingSomething) return;

			// Import runs the same path as the Add Clip button.
			cmdAddClip.PerformClick();
		}

		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			//Exit
			if (strip.IsDoingSomething) return;

			// Closes only when the save manager does not cancel the close.
			if (!m_saveLogicManager.Required_CancelClose()) 
				this.Close();
		}
	}
}
