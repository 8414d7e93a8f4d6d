/*
 * Hosts three rendering panels (small movie, cinema and web content) on the tabs of a dialog. When
 * the form loads, it copies the render settings that the caller set through its properties into
 * each panel and preselects the tab that matches the animation type. Load copies the settings only
 * once, so callers must set the properties before showing the form; later changes don't reach the
 * panels. When a panel raises its rendering-started event, the other two panels are disabled, and
 * its rendering-complete event enables them again, so a second render can't be started from
 * another tab while one is running. DisableFlashRendering hides the web content panel and shows a
 * clickable notice in its place.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IxlaNex;
using System.Diagnostics;

namespace Stickman
{
	public class RenderEasyForm : Form
	{
		private TabControl tabs;
		private TabPage smallMovieTabPage;
		private TabPage cinemaTabPage;
		private TabPage webContentTabPage;
		private SmallMovieRenderControl smallMovieRenderControl1;

		/// <summary>
		/// These fields only hold the caller's settings until RenderEasyForm_Load hands them to the
		/// panels.
		/// </summary>
		private StickmanDocument m_stickmanDocument;
		private int m_startFrame;
		private int m_endFrame;
		private StickmanRenderInfo m_stickmanRenderInfo;
		private string m_selectedCamera;
		private string m_outputFolder;
		private int m_renderBoxWidth;
		private int m_renderBoxHeight;
		private MatrixElement m_designCamera;
		private AnimationInfo m_animationInfo;
		private CinemaRenderControl cinemaRenderControl1;
		private WebContentRenderControl webContentRenderControl1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent creates only the small movie panel; the cinema and web content
		/// panels are built here. Because of this, those two panels exist only after construction
		/// finishes.
		/// </summary>
		public RenderEasyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// add event handlers for our rendering events
			smallMovieRenderControl1.RenderingStarted += new EventHandler(smallMovieRenderControl1_RenderingStarted);
			smallMovieRenderControl1.RenderingComplete += new EventHandler(smallMovieRenderControl1_RenderingComplete);
			
			// The cinema tab page has no child controls until this panel is docked into it to fill
			// the page.
			cinemaRenderControl1 = new CinemaRenderControl();
			cinemaRenderControl1.Dock = DockStyle.Fill;
			cinemaTabPage.Controls.Add(cinemaRenderControl1);

			cinemaRenderControl1.RenderingStarted += new EventHandler(cinemaRenderControl1_RenderingStarted);
			cinemaRenderControl1.RenderingComplete += new EventHandler(cinemaRenderControl1_RenderingComplete);			

			webContentRenderControl1 = new WebContentRenderControl();
			webContentRenderControl1.Dock = DockStyle.Fill;
			webContentTabPage.Controls.Add(webContentRenderControl1);

			webContentRenderControl1.RenderingStarted += new EventHandler(webContentRenderControl1_RenderingStarted);
			webContentRenderControl1.RenderingComplete += new EventHandler(webContentRenderControl1_RenderingComplete);	
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true; base.Dispose runs in
			// both cases.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenderEasyForm));
			this.tabs = new System.Windows.Forms.TabControl();
			this.smallMovieTabPage = new System.Windows.Forms.TabPage();
			this.smallMovieRenderControl1 = new SmallMovieRenderControl();
			this.cinemaTabPage = new System.Windows.Forms.TabPage();
			this.webContentTabPage = new System.Windows.Forms.TabPage();
			this.tabs.SuspendLayout();
			this.smallMovieTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tabs.Appearance = TabAppearance.FlatButtons;
			this.tabs.Controls.Add(this.smallMovieTabPage);
			this.tabs.Controls.Add(this.cinemaTabPage);
			this.tabs.Controls.Add(this.webContentTabPage);
			this.tabs.Location = new System.Drawing.Point(8, 8);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(408, 328);
			this.tabs.TabIndex = 0;
			// 
			// smallMovieTabPage
			// 
			this.smallMovieTabPage.Controls.Add(this.smallMovieRenderControl1);
			this.smallMovieTabPage.Location = new System.Drawing.Point(4, 25);
			this.smallMovieTabPage.Name = "smallMovieTabPage";
			this.smallMovieTabPage.Size = new System.Drawing.Size(400, 299);
			this.smallMovieTabPage.TabIndex = 0;
			this.smallMovieTabPage.Text = "Small Movie";
			// 
			// smallMovieRenderControl1
			// 
			this.smallMovieRenderControl1.BackColor = System.Drawing.Color.AliceBlue;
			this.smallMovieRenderControl1.DesignCamera = null;
			this.smallMovieRenderControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.smallMovieRenderControl1.EndFrame = 0;
			this.smallMovieRenderControl1.Location = new System.Drawing.Point(0, 0);
			this.smallMovieRenderControl1.Name = "smallMovieRenderControl1";
			this.smallMovieRenderControl1.OutputFolder = null;
			this.smallMovieRenderControl1.RenderBoxHeight = 0;
			this.smallMovieRenderControl1.RenderBoxWidth = 0;
			this.smallMovieRenderControl1.SelectedCamera = null;
			this.smallMovieRenderControl1.Size = new System.Drawing.Size(400, 299);
			this.smallMovieRenderControl1.StartFrame = 0;
			this.smallMovieRenderControl1.StickmanDocument = null;
			this.smallMovieRenderControl1.StickmanRenderInfo = null;
			this.smallMovieRenderControl1.TabIndex = 0;
			// 
			// cinemaTabPage
			// 
			this.cinemaTabPage.Location = new System.Drawing.Point(4, 25);
			this.cinemaTabPage.Name = "cinemaTabPage";
			this.cinemaTabPage.Size = new System.Drawing.Size(384, 299);
			this.cinemaTabPage.TabIndex = 1;
			this.cinemaTabPage.Text = "Cinema";
			// 
			// webContentTabPage
			// 
			this.webContentTabPage.Location = new System.Drawing.Point(4, 25);
			this.webContentTabPage.Name = "webContentTabPage";
			this.webContentTabPage.Size = new System.Drawing.Size(384, 299);
			this.webContentTabPage.TabIndex = 2;
			this.webContentTabPage.Text = "Web Content";
			// 
			// RenderEasyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(424, 342);
			this.Controls.Add(this.tabs);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RenderEasyForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Easy Rendering";
			this.Load += new System.EventHandler(this.RenderEasyForm_Load);
			this.tabs.ResumeLayout(false);
			this.smallMovieTabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These properties store values and have no other effect on their own. Setting them after
		/// Load has run does not update the panels.
		/// </summary>
		public StickmanDocument StickmanDocument
		{
			get { return m_stickmanDocument; }
			set { m_stickmanDocument = value; }
		}

		public int StartFrame
		{
			get { return m_startFrame; }
			set { m_startFrame = value; }
		}

		public int EndFrame
		{
			get { return m_endFrame; }
			set { m_endFrame = value; }
		}

		public StickmanRenderInfo StickmanRenderInfo
		{
			get { return m_stickmanRenderInfo; }
			set { m_stickmanRenderInfo = value; }
		}

		public string SelectedCamera
		{
			get { return m_selectedCamera; }
			set { m_selectedCamera = value; }
		}

		public string OutputFolder
		{
			get { return m_outputFolder; }
			set { m_outputFolder = value; }
		}

		public int RenderBoxWidth
		{
			get { return m_renderBoxWidth; }
			set { m_renderBoxWidth = value; }
		}

		public int RenderBoxHeight
		{
			get { return m_renderBoxHeight; }
			set { m_renderBoxHeight = value; }
		}

		public MatrixElement DesignCamera
		{
			get { return m_designCamera; }
			set { m_designCamera = value; }
		}
	
		/// <summary>
		/// Each panel gets its own copy of every setting. The title shows the frame range, for
		/// example "… 10-50" when StartFrame is 10 and EndFrame is 50.
		/// </summary>
		private void RenderEasyForm_Load(object sender, System.EventArgs e)
		{

			// set user-defined titles (i.e. translate them)
			smallMovieTabPage.Text = Language.Rendering.SMALL_MOVIE;
			cinemaTabPage.Text = Language.Rendering.CINEMA;
			webContentTabPage.Text = Language.Rendering.WEB_FLASH;
			
			this.Text =  Language.Stickman.EASY_RENDERING 
				+ " " + m_startFrame.ToString() + "-" + m_endFrame.ToString();

						
			// pass info to our child controls
			smallMovieRenderControl1.StickmanDocument = m_stickmanDocument;
			smallMovieRenderControl1.StartFrame = m_startFrame;
			smallMovieRenderControl1.EndFrame = m_endFrame;
			smallMovieRenderControl1.StickmanRenderInfo = m_stickmanRenderInfo;			
			smallMovieRenderControl1.SelectedCamera = m_selectedCamera;
			smallMovieRenderControl1.OutputFolder = m_outputFolder;
			smallMovieRenderControl1.RenderBoxWidth = m_renderBoxWidth;
			smallMovieRenderControl1.RenderBoxHeight = m_renderBoxHeight;
			smallMovieRenderControl1.DesignCamera = m_designCamera;
			// Resolutions are refreshed only after the document, camera and render box size have
			// been assigned. The next line then selects the first entry, which throws
			// ArgumentOutOfRangeException if the refreshed list is empty.
			smallMovieRenderControl1.RefreshResolutions();
			smallMovieRenderControl1.resolutionComboBox.SelectedIndex = 0;			


			// pass info to our child controls
			cinemaRenderControl1.StickmanDocument = m_stickmanDocument;
			cinemaRenderControl1.StartFrame = m_startFrame;
			cinemaRenderControl1.EndFrame = m_endFrame;
			cinemaRenderControl1.StickmanRenderInfo = m_stickmanRenderInfo;			
			cinemaRenderControl1.SelectedCamera = m_selectedCamera;
			cinemaRenderControl1.OutputFolder = m_outputFolder;
			cinemaRenderControl1.RenderBoxWidth = m_renderBoxWidth;
			cinemaRenderControl1.RenderBoxHeight = m_renderBoxHeight;
			cinemaRenderControl1.DesignCamera = m_designCamera;

			// pass info to our child controls
			webContentRenderControl1.StickmanDocument = m_stickmanDocument;
			webContentRenderControl1.StartFrame = m_startFrame;
			webContentRenderControl1.EndFrame = m_endFrame;
			webContentRenderControl1.StickmanRenderInfo = m_stickmanRenderInfo;			
			webContentRenderControl1.SelectedCamera = m_selectedCamera;
			webContentRenderControl1.OutputFolder = m_outputFolder;
			webContentRenderControl1.RenderBoxWidth = m_renderBoxWidth;
			webContentRenderControl1.RenderBoxHeight = m_renderBoxHeight;
			webContentRenderControl1.DesignCamera = m_designCamera;

			// AnimationInfo is read here, so it has to be set before the form loads. If the type
			// matches none of the three cases, the tab stays on the small movie page, which the
			// designer selected with index 0.
			if(m_animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.MOVIE_2D)
				tabs.SelectedTab = smallMovieTabPage;
			else if(m_animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.MOVIE_3D)
				tabs.SelectedTab = cinemaTabPage;
			else if(m_animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.FLASH)
				tabs.SelectedTab = webContentTabPage;
		}
		
		/// <summary>
		/// Each started/complete handler toggles the two panels other than the sender and leaves
		/// the sending panel enabled. If a panel raises started without complete, the other panels
		/// stay disabled.
		/// </summary>
		private void smallMovieRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			cinemaRenderControl1.Enabled = false;
			webContentRenderControl1.Enabled = false;
		}

		private void smallMovieRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			cinemaRenderControl1.Enabled = true;
			webContentRenderControl1.Enabled = true;
		}

		private void cinemaRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			smallMovieRenderControl1.Enabled = false;
			webContentRenderControl1.Enabled = false;
		}

		private void cinemaRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			smallMovieRenderControl1.Enabled = true;
			webContentRenderControl1.Enabled = true;
		}

		private void webContentRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			smallMovieRenderControl1.Enabled = false;
			cinemaRenderControl1.Enabled = false;
		}

		private void webContentRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			smallMovieRenderControl1.Enabled = true;
			cinemaRenderControl1.Enabled = true;
		}
		
		/// <summary>
		/// The web content panel is hidden rather than removed, so its event handlers stay
		/// attached. Call this after construction, because the panel and the tab page are created
		/// there; calling it twice adds a second label.
		/// </summary>
		public void DisableFlashRendering()
		{
			webContentRenderControl1.Visible = false;
			
			LinkLabel label = new LinkLabel();
			label.TextAlign = ContentAlignment.MiddleCenter;

			label.Text = "You need a key-file to render in flash format.\n" +
				"Goto www.stickfigure-studio.example for more information.";
			label.Dock = DockStyle.Fill;

			webContentTabPage.Controls.Add(label);

			// Clicking anywhere on the label opens the page, not only on a link area, because no
			// link ranges are defined.
			label.Click += new EventHandler(label_Click);
		}

		private void label_Click(object sender, EventArgs e)
		{
			// Any failure to launch the address, such as having no registered handler, is ignored,
			// so the click does nothing in that case.
			try
			{
				Process.Start("http://www.stickfigure-studio.example");
			}
			catch{}
		}

		/// <summary>
		/// This value is used only to choose the starting tab during Load.
		/// </summary>
		public AnimationInfo AnimationInfo
		{
			get { return m_animationInfo; }
			set { m_animationInfo = value; }
		}
	}
}
