/*
 * Hosts three render controls (small movie, cinema and web content) on tabs and gives each the
 * same render settings, which a caller stores through the public properties before the form is
 * shown. The Load handler copies those values into the controls, picks document or clip mode, and
 * opens the tab that matches the animation type. When any control starts rendering, its started
 * handler disables the other two and sets the shared rendering flag, which stops the form from
 * closing; the matching completion handler undoes both.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Stickman;

namespace IxlaNex.Win32
{
	public class RenderEasyForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabs;
		private System.Windows.Forms.TabPage smallMovieTabPage;
		private System.Windows.Forms.TabPage cinemaTabPage;
		private System.Windows.Forms.TabPage webContentTabPage;
		/// <summary>
		/// Created by the designer code, unlike the cinema and web content controls, which the
		/// constructor builds.
		/// </summary>
		private SmallMovieRenderControl smallMovieRenderControl1;
		/// <summary>
		/// Read only in the Load handler. Assigning it through the property also switches the form
		/// to document mode, and that mode wins over a clip.
		/// </summary>
		private IxlaNex.StickmanDocument m_stickmanDocument = null;
		/// <summary>
		/// Together with the end frame, this bounds the range passed to every control and shown in
		/// the window title.
		/// </summary>
		private int m_startFrame = 0;
		private int m_endFrame = 0;
		private IxlaNex.StickmanRenderInfo m_stickmanRenderInfo = null;
		private string m_selectedCamera = null;
		private string m_outputFolder = null;
		private int m_renderBoxWidth = 0;
		private int m_renderBoxHeight = 0;
		private IxlaNex.MatrixElement m_designCamera = null;

		/// <summary>
		/// Must be set before Load, which reads its AnimationType to choose the first tab.
		/// </summary>
		private IxlaNex.AnimationInfo m_animationInfo;
		private CinemaRenderControl cinemaRenderControl1;
		private WebContentRenderControl webContentRenderControl1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One flag shared by all six start and completion handlers; the Closing handler cancels
		/// while it is true.
		/// </summary>
		private bool m_isRendering = false;
		/// <summary>
		/// Set only by the StickmanDocument setter, even when null is assigned, and never cleared.
		/// </summary>
		private bool m_useStickmanAnimation = false;
		/// <summary>
		/// Set only by the Clip setter; Load consults it only when document mode is off.
		/// </summary>
		private bool m_useClip = false;
		private IxlaNex.IClip m_clip = null;
		private bool m_useAntigrain = false;

		/// <summary>
		/// Wires each control's start and completion events to this form, so a render on one tab
		/// can lock the other two.
		/// </summary>
		public RenderEasyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.smallMovieRenderControl1.RenderingStarted +=new EventHandler(smallMovieRenderControl1_RenderingStarted);
			this.smallMovieRenderControl1.RenderingComplete +=new EventHandler(smallMovieRenderControl1_RenderingComplete);

			// The cinema and web content controls are built here rather than in
			// InitializeComponent, and docking them to fill makes them take the whole tab page.
			this.cinemaRenderControl1 = new CinemaRenderControl();
			this.cinemaRenderControl1.Dock = DockStyle.Fill;
			this.cinemaTabPage.Controls.Add(this.cinemaRenderControl1);
			this.cinemaRenderControl1.RenderingStarted +=new EventHandler(cinemaRenderControl1_RenderingStarted);
			this.cinemaRenderControl1.RenderingComplete +=new EventHandler(cinemaRenderControl1_RenderingComplete);

			this.webContentRenderControl1 = new WebContentRenderControl();
			this.webContentRenderControl1.Dock = DockStyle.Fill;
			this.webContentTabPage.Controls.Add(this.webContentRenderControl1);
			this.webContentRenderControl1.RenderingStarted +=new EventHandler(webContentRenderControl1_RenderingStarted);
			this.webContentRenderControl1.RenderingComplete +=new EventHandler(webContentRenderControl1_RenderingComplete);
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
			this.tabs.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.tabs.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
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
			this.smallMovieRenderControl1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.smallMovieRenderControl1.ContinueRender = false;
			this.smallMovieRenderControl1.DesignCamera = null;
			this.smallMovieRenderControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.smallMovieRenderControl1.EndFrame = 0;
			this.smallMovieRenderControl1.LastRenderedFile = null;
			this.smallMovieRenderControl1.LastRenderedResolutionHeight = 0;
			this.smallMovieRenderControl1.LastRenderedResolutionWidth = 0;
			this.smallMovieRenderControl1.Location = new System.Drawing.Point(0, 0);
			this.smallMovieRenderControl1.Name = "smallMovieRenderControl1";
			this.smallMovieRenderControl1.OutputFolder = null;
			this.smallMovieRenderControl1.PercentDone = 0;
			this.smallMovieRenderControl1.PreviewBuffer = null;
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
			this.cinemaTabPage.Size = new System.Drawing.Size(400, 299);
			this.cinemaTabPage.TabIndex = 1;
			this.cinemaTabPage.Text = "Cinema";
			// 
			// webContentTabPage
			// 
			this.webContentTabPage.Location = new System.Drawing.Point(4, 25);
			this.webContentTabPage.Name = "webContentTabPage";
			this.webContentTabPage.Size = new System.Drawing.Size(400, 299);
			this.webContentTabPage.TabIndex = 2;
			this.webContentTabPage.Text = "Web Content";
			// 
			// RenderEasyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(424, 342);
			this.Controls.Add(this.tabs);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RenderEasyForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Easy Rendering";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.RenderEasyForm_Closing);
			this.Load += new System.EventHandler(this.RenderEasyForm_Load);
			this.tabs.ResumeLayout(false);
			this.smallMovieTabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Assigning this property turns on document mode, so both a document and a clip can be set
		/// and Load will still use the document.
		/// </summary>
		public IxlaNex.StickmanDocument StickmanDocument
		{
			get { return m_stickmanDocument; }
			set 
			{
				m_stickmanDocument = value;
				m_useStickmanAnimation = true;
			}
		}

		public IxlaNex.IClip Clip
		{
			get
			{
				return this.m_clip;
			}
			set
			{
				this.m_clip = value;
				this.m_useClip = true;
			}
		}

		public bool UseAntigrain
		{
			get { return m_useAntigrain; }
			set { m_useAntigrain = value; }
		}

		/// <summary>
		/// These plain stored values reach the controls only in Load, so a change after the form
		/// has loaded has no effect on them.
		/// </summary>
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

		public IxlaNex.StickmanRenderInfo StickmanRenderInfo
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

		public IxlaNex.MatrixElement DesignCamera
		{
			get { return m_designCamera; }
			set { m_designCamera = value; }
		}

		/// <summary>
		/// Runs once when the form loads, applying localized tab texts, shared settings and the
		/// mode-specific values, then choosing the opening tab.
		/// </summary>
		private void RenderEasyForm_Load(object sender, System.EventArgs e)
		{
			this.smallMovieTabPage.Text = IxlaNex.Language.Rendering.SMALL_MOVIE;
			this.cinemaTabPage.Text = IxlaNex.Language.Rendering.CINEMA;
			this.webContentTabPage.Text = IxlaNex.Language.Rendering.WEB_FLASH;
			// With a start frame of 10 and an end frame of 40, the title becomes the localized
			// caption followed by " 10-40".
			this.Text = IxlaNex.Language.Stickman.EASY_RENDERING + " " + this.m_startFrame.ToString() + "-" + this.m_endFrame.ToString();

			// Every control gets the render info before any refresh call runs on it.
			this.smallMovieRenderControl1.StickmanRenderInfo = this.m_stickmanRenderInfo;
			this.cinemaRenderControl1.StickmanRenderInfo = this.m_stickmanRenderInfo;
			this.webContentRenderControl1.StickmanRenderInfo = this.m_stickmanRenderInfo;

			this.smallMovieRenderControl1.RefreshResolutions();
			// Setting the index to 0 needs at least one resolution after the refresh; on an empty
			// list WinForms throws ArgumentOutOfRangeException.
			this.smallMovieRenderControl1.resolutionComboBox.SelectedIndex = 0;

			this.smallMovieRenderControl1.RefreshFramesPerSecond();

			// The same block of settings is repeated for each control, so a new setting has to be
			// added three times.
			if (m_useStickmanAnimation)
			{
				this.smallMovieRenderControl1.StickmanDocument = m_stickmanDocument;
				this.smallMovieRenderControl1.UseAntigrain = m_useAntigrain;
				this.smallMovieRenderControl1.StartFrame = m_startFrame;
				this.smallMovieRenderControl1.EndFrame = m_endFrame;
				// The cameras are refreshed before SelectedCamera is assigned, so the selection is
				// applied against the refreshed list.
				this.smallMovieRenderControl1.RefreshCameras();
				this.smallMovieRenderControl1.SelectedCamera = m_selectedCamera;
				this.smallMovieRenderControl1.OutputFolder = m_outputFolder;
				this.smallMovieRenderControl1.RenderBoxWidth = m_renderBoxWidth;
				this.smallMovieRenderControl1.RenderBoxHeight = m_renderBoxHeight;
				this.smallMovieRenderControl1.DesignCamera = m_designCamera;

				this.cinemaRenderControl1.StickmanDocument = m_stickmanDocument;
				this.cinemaRenderControl1.UseAntigrain = m_useAntigrain;
				this.cinemaRenderControl1.StartFrame = m_startFrame;
				this.cinemaRenderControl1.EndFrame = m_endFrame;
				this.cinemaRenderControl1.RefreshCameras();
				this.cinemaRenderControl1.SelectedCamera = m_selectedCamera;
				this.cinemaRenderControl1.OutputFolder = m_outputFolder;
				this.cinemaRenderControl1.RenderBoxWidth = m_renderBoxWidth;
				this.cinemaRenderControl1.RenderBoxHeight = m_renderBoxHeight;
				this.cinemaRenderControl1.DesignCamera = m_designCamera;

				this.webContentRenderControl1.StickmanDocument = m_stickmanDocument;
				this.webContentRenderControl1.UseAntigrain = m_useAntigrain;
				this.webContentRenderControl1.StartFrame = m_startFrame;
				this.webContentRenderControl1.EndFrame = m_endFrame;
				this.webContentRenderControl1.RefreshCameras();
				this.webContentRenderControl1.SelectedCamera = m_selectedCamera;
				this.webContentRenderControl1.OutputFolder = m_outputFolder;
				this.webContentRenderControl1.RenderBoxWidth = m_renderBoxWidth;
				this.webContentRenderControl1.RenderBoxHeight = m_renderBoxHeight;
				this.webContentRenderControl1.DesignCamera = m_designCamera;
			} 
			else if (m_useClip)
			{
				this.smallMovieRenderControl1.Clip = m_clip;

				this.cinemaRenderControl1.Clip = m_clip;

				this.webContentRenderControl1.Clip = m_clip;
			}

			// An AnimationType that matches none of the three cases leaves the designer's default,
			// the small movie tab.
			if (m_animationInfo.AnimationType == IxlaNex.AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE)
				this.tabs.SelectedTab = this.smallMovieTabPage;
			else if (m_animationInfo.AnimationType == IxlaNex.AnimationInfo.ANIMATION_TYPE.CINEMA)
				this.tabs.SelectedTab = this.cinemaTabPage;
			else if (m_animationInfo.AnimationType == IxlaNex.AnimationInfo.ANIMATION_TYPE.WEB_CONTENT)
				this.tabs.SelectedTab = this.webContentTabPage;
		}

		/// <summary>
		/// Each started handler disables the two other controls; each completion handler re-enables
		/// them and clears the flag.
		/// </summary>
		private void smallMovieRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			this.cinemaRenderControl1.Enabled = false;
			this.webContentRenderControl1.Enabled = false;
			m_isRendering = true;
		}
		
		private void smallMovieRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			this.cinemaRenderControl1.Enabled = true;
			this.webContentRenderControl1.Enabled = true;
			m_isRendering = false;
		}

		private void cinemaRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			this.smallMovieRenderControl1.Enabled = false;
			this.webContentRenderControl1.Enabled = false;
			m_isRendering = true;
		}
		
		private void cinemaRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			this.smallMovieRenderControl1.Enabled = true;
			this.webContentRenderControl1.Enabled = true;
			m_isRendering = false;
		}

		private void webContentRenderControl1_RenderingStarted(object sender, EventArgs e)
		{
			this.smallMovieRenderControl1.Enabled = false;
			this.cinemaRenderControl1.Enabled = false;
			m_isRendering = true;
		}

		private void webContentRenderControl1_RenderingComplete(object sender, EventArgs e)
		{
			this.smallMovieRenderControl1.Enabled = true;
			this.cinemaRenderControl1.Enabled = true;
			m_isRendering = false;
		}

		/// <summary>
		/// Hides the web content control instead of removing it, then fills the tab with a
		/// clickable label; a second call adds another label.
		/// </summary>
		public void DisableFlashRendering()
		{
			this.webContentRenderControl1.Visible = false;
			
			LinkLabel label = new System.Windows.Forms.LinkLabel();
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = "You need a key-file to render in flash format.\nGoto www.animationvendor.example for more information.";
			label.Dock = DockStyle.Fill;
			this.webContentTabPage.Controls.Add(label);
			label.Click +=new EventHandler(label_Click);
		}

		/// <summary>
		/// Process.Start opens the web address with the system's default handler. Any exception is
		/// swallowed, so a failed click does nothing.
		/// </summary>
		private void label_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.animationvendor.example");
			}
			catch{}
		}

		/// <summary>
		/// Only the Load handler reads this value, so setting it afterwards does not change the
		/// selected tab.
		/// </summary>
		public IxlaNex.AnimationInfo AnimationInfo
		{
			get { return m_animationInfo; }
			set { m_animationInfo = value; }
		}

		/// <summary>
		/// Blocks every close attempt while a render is running; the form can close once a
		/// completion handler clears the flag.
		/// </summary>
		private void RenderEasyForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_isRendering)
				e.Cancel = true;
		}
	}
}
