/*
 * Shows a small fixed-size launcher window whose links either start a new process of the running
 * executable with a mode argument or open a web page through the shell. Each launch handler has
 * the same shape: show the wait cursor, call Process.Start inside a try, report any exception in
 * an error message box, then restore the default cursor. The registration link is visible only
 * while License reports the product as not activated, and that check is repeated after the link is
 * clicked. Closing the window calls Pictures.Close and then ends this process with exit code 0;
 * processes already started by the links are separate and are not ended by that exit.
 */
using System;
using IxlaNex;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Web;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Start window that launches the editors and opens help pages.
	/// </summary>
	public class BrowserForm : Form
	{
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.GroupBox resourcesGroupBox;
		private System.Windows.Forms.LinkLabel newSceneLink;
		private System.Windows.Forms.LinkLabel openSceneLink;
		private System.Windows.Forms.LinkLabel newFigureLink;
		private System.Windows.Forms.LinkLabel openFigureLink;
		private System.Windows.Forms.LinkLabel tutorialsLink;
		private System.Windows.Forms.LinkLabel contactLink;
		private System.Windows.Forms.LinkLabel recordSoundLink;
		private System.Windows.Forms.LinkLabel createCharacterLinkLabel;
		/// <summary>
		/// The only control whose state this class changes after construction: its visibility
		/// follows License.IsActivated(), set in the constructor and again in its own click
		/// handler.
		/// </summary>
		private System.Windows.Forms.LinkLabel freeTrialLinkLabel;
		/// <summary>
		/// These three group boxes hold the figure links, the utility links and the about links;
		/// their order in Controls.Add sets the z-order and tab order among siblings.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// Added straight to the form, not to a group box, and placed in the gap between two
		/// groups: groupBox1 spans y 8 to 80, this link spans y 88 to 112, and groupBox3 starts at
		/// y 120.
		/// </summary>
		private System.Windows.Forms.LinkLabel newMovieProjectLink;
		private System.Windows.Forms.LinkLabel letsRockLabel;
		private System.Windows.Forms.LinkLabel captureVideoLink;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backing store for RootFolder; this class only stores it and does no checks, so it may
		/// stay null.
		/// </summary>
		private string m_rootFolder;

		
		/// <summary>
		/// Builds the designer layout first, then applies the license-dependent visibility of the
		/// registration link.
		/// </summary>
		public BrowserForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, which creates the label; calling it earlier would
			// throw a NullReferenceException. The value is read once here, so a change in
			// activation state elsewhere is not shown until the link is clicked.
			freeTrialLinkLabel.Visible = !License.IsActivated();



		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose; on the finalizer path,
			// disposing is false and they are left alone.
			if( disposing )
			{
				// components owns the ImageList created in InitializeComponent, so disposing it
				// releases the image list too.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs on both paths so the base form releases its window handle and controls.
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
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.resourcesGroupBox = new System.Windows.Forms.GroupBox();
			this.openSceneLink = new System.Windows.Forms.LinkLabel();
			this.newSceneLink = new System.Windows.Forms.LinkLabel();
			this.freeTrialLinkLabel = new System.Windows.Forms.LinkLabel();
			this.createCharacterLinkLabel = new System.Windows.Forms.LinkLabel();
			this.recordSoundLink = new System.Windows.Forms.LinkLabel();
			this.contactLink = new System.Windows.Forms.LinkLabel();
			this.tutorialsLink = new System.Windows.Forms.LinkLabel();
			this.openFigureLink = new System.Windows.Forms.LinkLabel();
			this.newFigureLink = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.newMovieProjectLink = new System.Windows.Forms.LinkLabel();
			this.letsRockLabel = new System.Windows.Forms.LinkLabel();
			this.captureVideoLink = new System.Windows.Forms.LinkLabel();
			this.resourcesGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// resourcesGroupBox
			// 
			this.resourcesGroupBox.Controls.Add(this.openSceneLink);
			this.resourcesGroupBox.Controls.Add(this.newSceneLink);
			this.resourcesGroupBox.Location = new System.Drawing.Point(8, 8);
			this.resourcesGroupBox.Name = "resourcesGroupBox";
			this.resourcesGroupBox.Size = new System.Drawing.Size(136, 72);
			this.resourcesGroupBox.TabIndex = 0;
			this.resourcesGroupBox.TabStop = false;
			this.resourcesGroupBox.Text = "Animate";
			// 
			// openSceneLink
			// 
			this.openSceneLink.LinkColor = System.Drawing.Color.Navy;
			this.openSceneLink.Location = new System.Drawing.Point(8, 40);
			this.openSceneLink.Name = "openSceneLink";
			this.openSceneLink.Size = new System.Drawing.Size(120, 16);
			this.openSceneLink.TabIndex = 1;
			this.openSceneLink.TabStop = true;
			this.openSceneLink.Text = "Open Scene";
			this.openSceneLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openSceneLink_LinkClicked);
			// 
			// newSceneLink
			// 
			this.newSceneLink.LinkColor = System.Drawing.Color.Navy;
			this.newSceneLink.Location = new System.Drawing.Point(8, 24);
			this.newSceneLink.Name = "newSceneLink";
			this.newSceneLink.Size = new System.Drawing.Size(120, 16);
			this.newSceneLink.TabIndex = 0;
			this.newSceneLink.TabStop = true;
			this.newSceneLink.Text = "New Scene";
			this.newSceneLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.newSceneLink_LinkClicked);
			// 
			// freeTrialLinkLabel
			// 
			this.freeTrialLinkLabel.LinkColor = System.Drawing.Color.Red;
			this.freeTrialLinkLabel.Location = new System.Drawing.Point(224, 200);
			this.freeTrialLinkLabel.Name = "freeTrialLinkLabel";
			this.freeTrialLinkLabel.Size = new System.Drawing.Size(56, 16);
			this.freeTrialLinkLabel.TabIndex = 8;
			this.freeTrialLinkLabel.TabStop = true;
			this.freeTrialLinkLabel.Text = "Register";
			this.freeTrialLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.freeTrialLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.freeTrialLinkLabel_LinkClicked);
			// 
			// createCharacterLinkLabel
			// 
			this.createCharacterLinkLabel.LinkColor = System.Drawing.Color.Navy;
			this.createCharacterLinkLabel.Location = new System.Drawing.Point(8, 24);
			this.createCharacterLinkLabel.Name = "createCharacterLinkLabel";
			this.createCharacterLinkLabel.Size = new System.Drawing.Size(120, 16);
			this.createCharacterLinkLabel.TabIndex = 4;
			this.createCharacterLinkLabel.TabStop = true;
			this.createCharacterLinkLabel.Text = "Quick Character";
			this.createCharacterLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.createCharacterLinkLabel_LinkClicked);
			// 
			// recordSoundLink
			// 
			this.recordSoundLink.LinkColor = System.Drawing.Color.Navy;
			this.recordSoundLink.Location = new System.Drawing.Point(8, 40);
			this.recordSoundLink.Name = "recordSoundLink";
			this.recordSoundLink.Size = new System.Drawing.Size(120, 16);
			this.recordSoundLink.TabIndex = 5;
			this.recordSoundLink.TabStop = true;
			this.recordSoundLink.Text = "Record Sound";
			this.recordSoundLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.recordSoundLink_LinkClicked);
			// 
			// contactLink
			// 
			this.contactLink.LinkColor = System.Drawing.Color.Navy;
			this.contactLink.Location = new System.Drawing.Point(8, 40);
			this.contactLink.Name = "contactLink";
			this.contactLink.Size = new System.Drawing.Size(120, 16);
			this.contactLink.TabIndex = 7;
			this.contactLink.TabStop = true;
			this.contactLink.Text = "Product Feedback";
			this.contactLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.contactLink_LinkClicked);
			// 
			// tutorialsLink
			// 
			this.tutorialsLink.LinkColor = System.Drawing.Color.Navy;
			this.tutorialsLink.Location = new System.Drawing.Point(8, 24);
			this.tutorialsLink.Name = "tutorialsLink";
			this.tutorialsLink.Size = new System.Drawing.Size(120, 16);
			this.tutorialsLink.TabIndex = 6;
			this.tutorialsLink.TabStop = true;
			this.tutorialsLink.Text = "Tutorials";
			this.tutorialsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.tutorialsLink_LinkClicked);
			// 
			// openFigureLink
			// 
			this.openFigureLink.LinkColor = System.Drawing.Color.Navy;
			this.openFigureLink.Location = new System.Drawing.Point(8, 40);
			this.openFigureLink.Name = "openFigureLink";
			this.openFigureLink.Size = new System.Drawing.Size(120, 16);
			this.openFigureLink.TabIndex = 3;
			this.openFigureLink.TabStop = true;
			this.openFigureLink.Text = "Open Figure";
			this.openFigureLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openFigureLink_LinkClicked);
			// 
			// newFigureLink
			// 
			this.newFigureLink.LinkColor = System.Drawing.Color.Navy;
			this.newFigureLink.Location = new System.Drawing.Point(8, 24);
			this.newFigureLink.Name = "newFigureLink";
			this.newFigureLink.Size = new System.Drawing.Size(120, 16);
			this.newFigureLink.TabIndex = 2;
			this.newFigureLink.TabStop = true;
			this.newFigureLink.Text = "New Figure";
			this.newFigureLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.newFigureLink_LinkClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.openFigureLink);
			this.groupBox1.Controls.Add(this.newFigureLink);
			this.groupBox1.Location = new System.Drawing.Point(152, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(136, 72);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Build Figures";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.captureVideoLink);
			this.groupBox2.Controls.Add(this.createCharacterLinkLabel);
			this.groupBox2.Controls.Add(this.recordSoundLink);
			this.groupBox2.Controls.Add(this.letsRockLabel);
			this.groupBox2.Location = new System.Drawing.Point(8, 88);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(136, 104);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Utils";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.contactLink);
			this.groupBox3.Controls.Add(this.tutorialsLink);
			this.groupBox3.Location = new System.Drawing.Point(152, 120);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(136, 72);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "About Stickman";
			// 
			// newMovieProjectLink
			// 
			this.newMovieProjectLink.LinkColor = System.Drawing.Color.Navy;
			this.newMovieProjectLink.Location = new System.Drawing.Point(152, 88);
			this.newMovieProjectLink.Name = "newMovieProjectLink";
			this.newMovieProjectLink.Size = new System.Drawing.Size(120, 24);
			this.newMovieProjectLink.TabIndex = 2;
			this.newMovieProjectLink.TabStop = true;
			this.newMovieProjectLink.Text = "New Movie Project";
			this.newMovieProjectLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.newMovieProjectLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.newMovieProjectLink_LinkClicked);
			// 
			// letsRockLabel
			// 
			this.letsRockLabel.LinkColor = System.Drawing.Color.Navy;
			this.letsRockLabel.Location = new System.Drawing.Point(8, 72);
			this.letsRockLabel.Name = "letsRockLabel";
			this.letsRockLabel.Size = new System.Drawing.Size(120, 16);
			this.letsRockLabel.TabIndex = 9;
			this.letsRockLabel.TabStop = true;
			this.letsRockLabel.Text = "Let\'s Rock!";
			this.letsRockLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.letsRockLabel_LinkClicked);
			// 
			// captureVideoLink
			// 
			this.captureVideoLink.LinkColor = System.Drawing.Color.Navy;
			this.captureVideoLink.Location = new System.Drawing.Point(8, 56);
			this.captureVideoLink.Name = "captureVideoLink";
			this.captureVideoLink.Size = new System.Drawing.Size(120, 16);
			this.captureVideoLink.TabIndex = 6;
			this.captureVideoLink.TabStop = true;
			this.captureVideoLink.Text = "Capture Video";
			this.captureVideoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.captureVideoLink_LinkClicked);
			// 
			// BrowserForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(296, 222);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.resourcesGroupBox);
			this.Controls.Add(this.freeTrialLinkLabel);
			this.Controls.Add(this.newMovieProjectLink);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = new System.Drawing.Point(0, 200);
			this.Name = "BrowserForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Stickman & Quarino";
			this.Resize += new System.EventHandler(this.BrowserForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.BrowserForm_Closing);
			this.Load += new System.EventHandler(this.BrowserForm_Load);
			this.resourcesGroupBox.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void BrowserForm_Load(object sender, System.EventArgs e)
		{
		}

		private void m_startupScreen_OpenScene(object sender, System.EventArgs evt)
		{
			this.Text = "Loading...";
			Cursor = Cursors.WaitCursor;

			try {

				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-stickman\" \"-open\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			RefreshWindowTitle();
			Cursor = Cursors.Default;
		}


		/// <summary>
		/// Runs when the window starts to close, before the close completes.
		/// </summary>
		private void BrowserForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Must come before the exit below, because nothing after Environment.Exit runs in this
			// process.
			Pictures.Close();

			// Ends the whole process at once, so the close is never finished through the normal
			// form path and any other open windows in this process go with it.
			System.Environment.Exit(0);

		}
		
		/// <summary>
		/// Always sets the same fixed title, so the designer's "Stickman &amp; Quarino" is
		/// replaced after the first call.
		/// </summary>
		public void RefreshWindowTitle()
		{
			this.Text = "Stickman Browser";
		}

		private void newAnimationMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Text = "Loading...";
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-stickman\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
			RefreshWindowTitle();

		}

		private void newFigureMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Text = "Loading...";
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-figurecreator\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

	
            Cursor = Cursors.Default;
			RefreshWindowTitle();

		}


		private void BrowserForm_Resize(object sender, System.EventArgs e)
		{
		
		}


		/// <summary>
		/// Plain pass-through to m_rootFolder with no validation; null and empty strings are kept
		/// as given.
		/// </summary>
		public string RootFolder
		{
			get { return m_rootFolder; }
			set { m_rootFolder = value; }
		}

		/// <summary>
		/// Starts a fresh scene editor as a separate process; this window stays open and usable.
		/// </summary>
		private void newSceneLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The wait cursor covers only the launch, because Process.Start returns once the new
			// process is created, not when it finishes loading.
			Cursor = Cursors.WaitCursor;

			try
			{

				string fileName = Application.ExecutablePath;
				// Each argument is wrapped in its own quotes, so the new instance receives
				// "-stickman" as one argument; the mode is picked by that argument, not by a
				// different executable.
				Process.Start(fileName, "\"-stickman\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			// Placed after the catch so the cursor is restored on both the success path and the
			// error path.
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Same launch as the new-scene link plus a second argument.
		/// </summary>
		private void openSceneLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				// With "-open" as the second argument, the new instance receives two arguments:
				// "-stickman" and then "-open".
				Process.Start(fileName, "\"-stickman\" \"-open\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;

		}

		private void newFigureLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				// Figure links use the "-quarino" mode; the open variant adds "-open" to pick an
				// existing figure.
				Process.Start(fileName, "\"-quarino\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Mirrors newFigureLink_LinkClicked but asks the launched instance to open an existing
		/// figure.
		/// </summary>
		private void openFigureLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-quarino\" \"-open\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Launches the same executable in sound-recording mode; any launch failure is shown in a
		/// message box with the exception text.
		/// </summary>
		private void recordSoundLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				// A single argument, "-soundrecorder", selects the mode in the new process.
				Process.Start(fileName, "\"-soundrecorder\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the tutorials page instead of starting a new instance of this program.
		/// </summary>
		private void tutorialsLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/tutorials.html";

				// Only info.FileName is passed, so the other ProcessStartInfo settings have no
				// effect; Process.Start with a URL string relies on shell execution to hand it to
				// the registered handler, normally the default browser.
				Process.Start(info.FileName);
				
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void packagesLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/packages.html";

				Process.Start(info.FileName);
				
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void contestsLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/contests.html";

				Process.Start(info.FileName);
				
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void stickmanWikiLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/wiki";

				Process.Start(info.FileName);
				
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void googleGroupLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://groups.google.com/group/animator-users";

				Process.Start(info.FileName);
				
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void faqLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
		
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/faq.html";

				Process.Start(info.FileName);

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		private void svensBlogLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://animator-blog.example";

				Process.Start(info.FileName);

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the feedback page in the same way as the tutorials link.
		/// </summary>
		private void contactLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "http://www.animation-site.example/contact.html";

				Process.Start(info.FileName);

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Launches a separate instance in character-creation mode with the single argument
		/// "-createcharacter".
		/// </summary>
		private void createCharacterLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-createcharacter\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Cursor = Cursors.Default;
		
		
		}

		/// <summary>
		/// Runs the registration flow only when the product is not yet activated, then updates the
		/// link from the new license state.
		/// </summary>
		private void freeTrialLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Gates the DemoProtection.Protection(false) call on the line below; if the product is
			// already activated, only the visibility update runs.
			if( !License.IsActivated() )
			DemoProtection.Protection(false);
			
			// License is queried again instead of reusing the earlier result, so an activation
			// completed during the call above hides the link right away, while a cancelled or
			// failed one leaves it visible.
			freeTrialLinkLabel.Visible = !License.IsActivated();
		}

        /// <summary>
        /// Launches a separate instance in movie-editing mode, placed on the form outside any
        /// group.
        /// </summary>
        private void newMovieProjectLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;

			try
			{
				string fileName = Application.ExecutablePath;
				Process.Start(fileName, "\"-movieeditor\"");

			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			Cursor = Cursors.Default;
        }

        /// <summary>
        /// Launches a separate instance with the single argument "-letsrock"; failures show the
        /// exception text in a message box.
        /// </summary>
        private void letsRockLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            try
            {
                string fileName = Application.ExecutablePath;
                Process.Start(fileName, "\"-letsrock\"");

            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Launches a separate instance in video-capture mode; as with the other launchers, the
        /// wait cursor ends once the process has been started.
        /// </summary>
        private void captureVideoLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            try
            {
                string fileName = Application.ExecutablePath;
                Process.Start(fileName, "\"-capturevideo\"");

            }
            catch (Exception err)
            {
                MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Cursor = Cursors.Default;
        }
	


	}
}
