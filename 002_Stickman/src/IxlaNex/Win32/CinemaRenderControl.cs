/*
 * A WinForms user control that collects frames per second, resolution, camera and compression
 * settings and renders the document's frame range as an AVI video on a background thread. Start
 * launches RenderThread, which reads the settings through Invoke, passes this control to
 * RenderAction.Render as its IRenderActionForm, and restores the buttons once Render returns. The
 * control exposes its state through the interface properties: PercentDone, PreviewBuffer,
 * ContinueRender and LastRenderedFile. The two Paint handlers draw the progress bar and the
 * preview from those same fields. StickmanDocument, StartFrame, EndFrame and StickmanRenderInfo
 * must be set before Load, because the Load handler reads them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	public class CinemaRenderControl : System.Windows.Forms.UserControl, IRenderActionForm
	{
		internal System.Windows.Forms.Label Label7;
		internal System.Windows.Forms.Label previewLabel;
		internal System.Windows.Forms.PictureBox previewBox;
		internal System.Windows.Forms.Button startButton;
		internal System.Windows.Forms.ComboBox resolutionComboBox;
		internal System.Windows.Forms.Label Label9;
		internal System.Windows.Forms.NumericUpDown framesPerSecondNumeric;
		internal System.Windows.Forms.ErrorProvider errorProvider;
		internal System.Windows.Forms.PictureBox processBox;
		internal System.Windows.Forms.Label processLabel;
		private System.Windows.Forms.Label label1;
		internal System.Windows.Forms.Button openButton;
		internal System.Windows.Forms.ComboBox cameraComboBox;
		internal System.Windows.Forms.Label cameraLabel;
		private System.Windows.Forms.CheckBox compressCheckBox;
		internal System.Windows.Forms.Button	cancelRenderButton;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		/// <summary>
		/// Read as a percentage: processBox_Paint scales the bar width by this value divided by
		/// 100.
		/// </summary>
		private	int			m_percentDone = 0;
		private	int			m_renderBoxWidth = 0;
		private	int			m_renderBoxHeight = 0;
		private	bool		m_useAntigrain = false;
		private StickmanDocument	m_stickmanDocument;
		private	int			m_startFrame;
		private	int			m_endFrame;
		private	StickmanRenderInfo	m_stickmanRenderInfo;
		private	string		m_outputFolder;
		private	CultureThread	m_renderThread;
		private	MatrixElement	m_designCamera;
		/// <summary>
		/// Drawn centred in previewBox by previewBox_Paint. While it is null the handler draws
		/// nothing, so the box shows its black BackColor.
		/// </summary>
		private	Bitmap			m_previewBuffer = null;
		private	IClip			m_clip = null;
		private	string			m_lastRenderedFile;
		private	RENDER_TYPE		m_lastRenderedFormat;
		private	int			m_lastRenderedResolutionWidth;
		private	int			m_lastRenderedResolutionHeight;
		/// <summary>
		/// Cancel sets this to false. It is exposed through ContinueRender.
		/// </summary>
		private	bool		m_continueRender;

		public event		EventHandler		RenderingStarted;
		public event		EventHandler		RenderingComplete;

		/// <summary>
		/// The item type for resolutionComboBox. ToString supplies the displayed text, for example
		/// "HD 720: 1280x720".
		/// </summary>
		public class ResolutionListItem
		{
			private	string		m_description;
			private	int			m_width;
			private	int			m_height;

			public string Description
			{
				get { return m_description; }
				set { m_description = value; }
			}
			public int Width
			{
				get { return m_width; }
				set { m_width = value; }
			}
			public int Height
			{
				get { return m_height; }
				set { m_height = value; }
			}
			public override string ToString()
			{
				return m_description + ": " + m_width + "x" + m_height;
			}
			public ResolutionListItem(string description, int width, int height)
			{
				m_description = description;
				m_width = width;
				m_height = height;
			}
		}

		/// <summary>
		/// The Click and Paint handlers are wired here. openButton and Load are wired inside
		/// InitializeComponent.
		/// </summary>
		public CinemaRenderControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.cancelRenderButton.Click += new System.EventHandler(this.cancelRenderButton_Click);
			this.previewBox.Paint += new System.Windows.Forms.PaintEventHandler(this.previewBox_Paint);
			this.processBox.Paint += new System.Windows.Forms.PaintEventHandler(this.processBox_Paint);
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			if (this.RenderingStarted != null) 
				this.RenderingStarted(this, new EventArgs());
			if (this.RenderingComplete != null) 
				this.RenderingComplete(this, new EventArgs());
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.resolutionComboBox = new System.Windows.Forms.ComboBox();
			this.Label7 = new System.Windows.Forms.Label();
			this.processLabel = new System.Windows.Forms.Label();
			this.previewLabel = new System.Windows.Forms.Label();
			this.previewBox = new System.Windows.Forms.PictureBox();
			this.startButton = new System.Windows.Forms.Button();
			this.Label9 = new System.Windows.Forms.Label();
			this.framesPerSecondNumeric = new System.Windows.Forms.NumericUpDown();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.processBox = new System.Windows.Forms.PictureBox();
			this.cancelRenderButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.openButton = new System.Windows.Forms.Button();
			this.cameraLabel = new System.Windows.Forms.Label();
			this.cameraComboBox = new System.Windows.Forms.ComboBox();
			this.compressCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// resolutionComboBox
			// 
			this.resolutionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.resolutionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.resolutionComboBox.Location = new System.Drawing.Point(144, 40);
			this.resolutionComboBox.Name = "resolutionComboBox";
			this.resolutionComboBox.Size = new System.Drawing.Size(216, 21);
			this.resolutionComboBox.TabIndex = 1;
			// 
			// Label7
			// 
			this.Label7.Location = new System.Drawing.Point(16, 72);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(120, 23);
			this.Label7.TabIndex = 15;
			this.Label7.Text = "Process";
			// 
			// processLabel
			// 
			this.processLabel.Location = new System.Drawing.Point(304, 72);
			this.processLabel.Name = "processLabel";
			this.processLabel.Size = new System.Drawing.Size(48, 23);
			this.processLabel.TabIndex = 17;
			this.processLabel.Text = "0 %";
			this.processLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// previewLabel
			// 
			this.previewLabel.Location = new System.Drawing.Point(16, 104);
			this.previewLabel.Name = "previewLabel";
			this.previewLabel.Size = new System.Drawing.Size(120, 23);
			this.previewLabel.TabIndex = 18;
			this.previewLabel.Text = "Preview";
			// 
			// previewBox
			// 
			this.previewBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.previewBox.BackColor = System.Drawing.Color.Black;
			this.previewBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.previewBox.Location = new System.Drawing.Point(144, 104);
			this.previewBox.Name = "previewBox";
			this.previewBox.Size = new System.Drawing.Size(216, 144);
			this.previewBox.TabIndex = 19;
			this.previewBox.TabStop = false;
			// 
			// startButton
			// 
			this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.startButton.BackColor = System.Drawing.SystemColors.Control;
			this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.startButton.Location = new System.Drawing.Point(144, 256);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(64, 23);
			this.startButton.TabIndex = 21;
			this.startButton.Text = "Start...";
			// 
			// Label9
			// 
			this.Label9.Location = new System.Drawing.Point(16, 16);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(136, 23);
			this.Label9.TabIndex = 23;
			this.Label9.Text = "Frames Per Second";
			// 
			// framesPerSecondNumeric
			// 
			this.framesPerSecondNumeric.Location = new System.Drawing.Point(144, 16);
			this.framesPerSecondNumeric.Name = "framesPerSecondNumeric";
			this.framesPerSecondNumeric.Size = new System.Drawing.Size(56, 20);
			this.framesPerSecondNumeric.TabIndex = 24;
			this.framesPerSecondNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.framesPerSecondNumeric.Value = new System.Decimal(new int[] {
																				 25,
																				 0,
																				 0,
																				 0});
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// processBox
			// 
			this.processBox.BackColor = System.Drawing.SystemColors.Control;
			this.processBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.processBox.Location = new System.Drawing.Point(144, 72);
			this.processBox.Name = "processBox";
			this.processBox.Size = new System.Drawing.Size(152, 24);
			this.processBox.TabIndex = 25;
			this.processBox.TabStop = false;
			// 
			// cancelRenderButton
			// 
			this.cancelRenderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cancelRenderButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelRenderButton.Enabled = false;
			this.cancelRenderButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelRenderButton.Location = new System.Drawing.Point(216, 256);
			this.cancelRenderButton.Name = "cancelRenderButton";
			this.cancelRenderButton.Size = new System.Drawing.Size(64, 23);
			this.cancelRenderButton.TabIndex = 26;
			this.cancelRenderButton.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 23);
			this.label1.TabIndex = 27;
			this.label1.Text = "Resolution";
			// 
			// openButton
			// 
			this.openButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.openButton.BackColor = System.Drawing.SystemColors.Control;
			this.openButton.Enabled = false;
			this.openButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.openButton.Location = new System.Drawing.Point(288, 256);
			this.openButton.Name = "openButton";
			this.openButton.Size = new System.Drawing.Size(64, 23);
			this.openButton.TabIndex = 28;
			this.openButton.Text = "Open...";
			this.openButton.Click += new System.EventHandler(this.openButton_Click);
			// 
			// cameraLabel
			// 
			this.cameraLabel.Location = new System.Drawing.Point(240, 16);
			this.cameraLabel.Name = "cameraLabel";
			this.cameraLabel.Size = new System.Drawing.Size(64, 23);
			this.cameraLabel.TabIndex = 31;
			this.cameraLabel.Text = "Camera";
			// 
			// cameraComboBox
			// 
			this.cameraComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cameraComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cameraComboBox.Location = new System.Drawing.Point(304, 16);
			this.cameraComboBox.Name = "cameraComboBox";
			this.cameraComboBox.Size = new System.Drawing.Size(56, 21);
			this.cameraComboBox.TabIndex = 32;
			// 
			// compressCheckBox
			// 
			this.compressCheckBox.Checked = true;
			this.compressCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.compressCheckBox.Location = new System.Drawing.Point(16, 128);
			this.compressCheckBox.Name = "compressCheckBox";
			this.compressCheckBox.TabIndex = 33;
			this.compressCheckBox.Text = "Compress";
			// 
			// CinemaRenderControl
			// 
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.compressCheckBox);
			this.Controls.Add(this.cameraLabel);
			this.Controls.Add(this.cameraComboBox);
			this.Controls.Add(this.openButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelRenderButton);
			this.Controls.Add(this.processBox);
			this.Controls.Add(this.framesPerSecondNumeric);
			this.Controls.Add(this.Label9);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.previewBox);
			this.Controls.Add(this.previewLabel);
			this.Controls.Add(this.processLabel);
			this.Controls.Add(this.Label7);
			this.Controls.Add(this.resolutionComboBox);
			this.Name = "CinemaRenderControl";
			this.Size = new System.Drawing.Size(368, 286);
			this.Load += new System.EventHandler(this.CinemaRenderForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A non-null clip hides the camera label and picker. Setting it back to null shows them
		/// again.
		/// </summary>
		public IClip Clip { get { return m_clip; } 
			set 
			{ 
				m_clip = value; 
				cameraLabel.Visible = (m_clip == null);
				cameraComboBox.Visible = (m_clip == null);
			}
		}

		#region Implementing IRenderActionForm

		public void ProcessRenderingStarted()
		{
			if (this.RenderingStarted != null) 
				this.RenderingStarted(this, new EventArgs());
		}

		public void ProcessRenderingComplete()
		{
			if (this.RenderingComplete != null) 
				this.RenderingComplete(this, new EventArgs());
		}

		/// <summary>
		/// The design-camera entry must be item 0, because SelectedCamera maps item 0 to null.
		/// Items are added without clearing the list, so a second call adds every entry again.
		/// </summary>
		public void RefreshCameras()
		{
			cameraComboBox.Items.Add("(" + Language.Rendering.DESIGN + ")");
			string[]	tempArray = m_stickmanDocument.GetCameraes();
			foreach (string s in tempArray)
				cameraComboBox.Items.Add(s);
		}
		public bool UseAntigrain
		{
			get { return m_useAntigrain; }
			set { m_useAntigrain = value; }
		}

		/// <summary>
		/// Null stands for the design camera, matching how RenderingCamera treats null. The getter
		/// needs at least one item, so RefreshCameras must run first.
		/// </summary>
		public string SelectedCamera
		{
			get
			{
				string	camera = (string) cameraComboBox.SelectedItem;
				if (camera == (string) cameraComboBox.Items[0]) camera = null;
				return camera;
			}
			set
			{
				// When the list is empty, setting a value does nothing. A null value selects the
				// design entry.
				if (cameraComboBox.Items.Count == 0)
					return;
				if (value == null) 
					cameraComboBox.SelectedItem = cameraComboBox.Items[0];
				else 
					cameraComboBox.SelectedItem = value;
			}
		}
		public int LastRenderedResolutionWidth
		{
			get { return m_lastRenderedResolutionWidth; }
			set { m_lastRenderedResolutionWidth = value; }
		}

		public int LastRenderedResolutionHeight
		{
			get { return m_lastRenderedResolutionHeight; }
			set { m_lastRenderedResolutionHeight = value; }
		}

		public RENDER_TYPE LastRenderedFormat
		{
			get { return m_lastRenderedFormat; }
			set { m_lastRenderedFormat = value; }
		}

		public string LastRenderedFile
		{
			get { return m_lastRenderedFile; }
			set 
			{ 
				m_lastRenderedFile = value;
			}
		}

		public Control ProcessBox
		{
			get { return processBox; }
		}

		public Label ProcessLabel
		{
			get { return processLabel; }
		}

		public int PercentDone
		{
			get { return m_percentDone; }
			set { m_percentDone = value; }
		}


		public bool ContinueRender
		{
			get { return m_continueRender; }
			set { m_continueRender = value; }
		}
		
		public Bitmap PreviewBuffer
		{
			get { return m_previewBuffer; }
			set { m_previewBuffer = value; }
		}

		public Control PreviewBox
		{
			get { return previewBox; }
		}

		public StickmanDocument StickmanDocument
		{
			set 
			{ 
				m_stickmanDocument = value; 
			}
			get
			{ 
				return m_stickmanDocument;
			}
		}

		public int StartFrame
		{
			set { m_startFrame = value; }
			get { return m_startFrame; }
		}

		public int EndFrame
		{
			set { m_endFrame = value; }
			get { return m_endFrame; }
		}

		public StickmanRenderInfo StickmanRenderInfo
		{
			set { m_stickmanRenderInfo = value; }
			get { return m_stickmanRenderInfo; }
		}

		public string OutputFolder
		{
			set { m_outputFolder = value; }
			get { return m_outputFolder; }
		}

		public int RenderBoxWidth
		{
			set { m_renderBoxWidth = value; }
			get { return m_renderBoxWidth; }
		}

		public int RenderBoxHeight
		{
			set { m_renderBoxHeight = value; }
			get { return m_renderBoxHeight; }
		}

		public MatrixElement DesignCamera
		{
			set { m_designCamera = value; }
			get { return m_designCamera; }
		}
		#endregion

		/// <summary>
		/// The list is filled only when it is empty, so repeated calls add nothing. All four
		/// entries are 16:9.
		/// </summary>
		public void RefreshResolutions()
		{
			if (resolutionComboBox.Items.Count == 0) 
			{
				ResolutionListItem small = new ResolutionListItem(Language.Rendering.SMALL_PREVIEW, 320, 180);
				ResolutionListItem big = new ResolutionListItem(Language.Common.PREVIEW, 640, 360);
				ResolutionListItem hd720 = new ResolutionListItem("HD 720", 1280, 720);
				ResolutionListItem hd1080 = new ResolutionListItem("HD 1080", 1920, 1080);
				resolutionComboBox.Items.Add(small);
				resolutionComboBox.Items.Add(big);
				resolutionComboBox.Items.Add(hd720);
				resolutionComboBox.Items.Add(hd1080);
			}
		}

		/// <summary>
		/// A null name returns the design camera's matrix. Otherwise the method looks up the camera
		/// frame manager by name and takes the camera's matrix at the given time.
		/// </summary>
		public Matrix RenderingCamera(string camera, float time)
		{
			if (camera == null) 
				return m_designCamera.Matrix;
			else
			{
				CameraFrameManager c = (CameraFrameManager) 
					m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);
				return c.CameraAt(time).Matrix;
			}
		}

		/// <summary>
		/// Runs on the worker thread started by startButton_Click. Controls are touched only inside
		/// Invoke, which runs the delegate on the UI thread and waits for it to finish.
		/// </summary>
		private void RenderThread()
		{
			// Always a video render with no sound file.
			RENDER_TYPE		renderType = RENDER_TYPE.AVI;
			int				renderStart = m_startFrame;
			int				renderEnd = m_endFrame;
			int				renderWidth = 0;
			int				renderHeight = 0;
			int				renderFPS = 0;
			// The frame range comes from fields, so it reflects StartFrame and EndFrame as set
			// before Start.
			string			renderCamera = this.SelectedCamera;
			bool		compress = false;
			// All settings are read from the controls, on the UI thread, before Render is called,
			// so the values used are the ones shown when Start was clicked.
			Invoke(new MethodInvoker(delegate
			{
				ResolutionListItem	res = (ResolutionListItem) resolutionComboBox.SelectedItem;
				renderWidth = res.Width;
				renderHeight = res.Height;
				renderFPS = (int) framesPerSecondNumeric.Value;
				startButton.Enabled = false;
				cancelRenderButton.Enabled = true;
				compress = compressCheckBox.Checked;
			}));
			// Render is called synchronously on this thread, so the buttons below are restored
			// only after it returns.
			RenderAction.Render(this, this.FindForm(), renderStart, renderEnd, renderType, renderWidth, renderHeight, renderFPS, 
				m_outputFolder, renderCamera, compress);
			Invoke(new MethodInvoker(delegate
			{
				startButton.Enabled = true;
				cancelRenderButton.Enabled = false;
			}));
		}

		private void startButton_Click(object sender, System.EventArgs e)
		{
			// The thread is started before it is stored in m_renderThread. The start button is
			// disabled only later, inside RenderThread's first Invoke.
			CultureThread	renderThread = new CultureThread(new ThreadStart(this.RenderThread));
			renderThread.Start();
			m_renderThread = renderThread;
		}

		/// <summary>
		/// The bar width is processBox.Width × m_percentDone / 100; with the box 152 px wide and 50
		/// percent done, the bar is 76 px wide.
		/// </summary>
		private void processBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.Clear(processBox.BackColor);
			e.Graphics.FillRectangle(Brushes.DarkBlue, 
				0, 0, 
				processBox.Width * ((float) m_percentDone/100f), processBox.Height);
		}

		/// <summary>
		/// Centres the buffer in the box. For a 216×144 box and a 320×180 buffer, destX = 108 − 160
		/// = −52 and destY = 72 − 90 = −18, so a larger image is cropped equally on each side.
		/// </summary>
		private void previewBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_previewBuffer != null)
			{
				e.Graphics.Clear(Color.Black);
				float	destX = previewBox.Width / 2f - m_previewBuffer.Width / 2f;
				float	destY = previewBox.Height / 2f - m_previewBuffer.Height / 2f;
				e.Graphics.DrawImage(m_previewBuffer, destX, destY);
 
			}
		}

		/// <summary>
		/// This only clears the flag. The render stops wherever that flag is checked through
		/// ContinueRender.
		/// </summary>
		private void cancelRenderButton_Click(object sender, System.EventArgs e)
		{
			m_continueRender = false;
		}

		/// <summary>
		/// Only the file name, not the full path, is passed to FlashHtmlForm. Nothing happens when
		/// no file has been rendered yet.
		/// </summary>
		private void flashHtmlButton_Click(object sender, System.EventArgs e)
		{
			if (m_lastRenderedFile != null)
			{
				FlashHtmlForm form = new FlashHtmlForm();
				form.File = Path.GetFileName(m_lastRenderedFile);
				form.ResolutionWidth = m_lastRenderedResolutionWidth;
				form.ResolutionHeight = m_lastRenderedResolutionHeight;
				form.ShowDialog();
			}
		}

		/// <summary>
		/// Labels are localised first. The frame range is then appended to Text, giving for example
		/// " 0-100".
		/// </summary>
		private void CinemaRenderForm_Load(object sender, System.EventArgs e)
		{
			this.Text = Language.Rendering.CINEMA_RENDERING;
			this.Label9.Text = Language.Rendering.FRAMES_PER_SECOND;
			this.label1.Text = Language.Rendering.RESOLUTION;
			this.Label7.Text = Language.Common.PROCESS;
			this.previewLabel.Text = Language.Common.PREVIEW;
			this.startButton.Text = Language.Common.START + "...";
			this.cancelRenderButton.Text = Language.Common.CANCEL;
			this.openButton.Text = Language.Menu.OPEN + "...";
			this.Text = this.Text + " " + m_startFrame.ToString() + "-" + m_endFrame.ToString();
			RefreshResolutions();

			// Index 0 is the fallback. It stays selected when no entry matches the stored render
			// width and height.
			this.resolutionComboBox.SelectedIndex = 0;

			// NumericUpDown throws ArgumentOutOfRangeException when the value falls outside its
			// Minimum and Maximum, which are 0 to 100 by default.
			this.framesPerSecondNumeric.Value = (decimal) m_stickmanRenderInfo.FramesPerSecond;
			foreach (ResolutionListItem r in this.resolutionComboBox.Items)
				if (r.Width == m_stickmanRenderInfo.RenderWidth && r.Height == m_stickmanRenderInfo.RenderHeight)
			{
				this.resolutionComboBox.SelectedItem = r;
				break;
			}
			StickmanLayout.Colors.SetImportantButton(startButton);
		}

		/// <summary>
		/// Enables Open only once a rendered file path is known.
		/// </summary>
		public void RefreshOpenButton()
		{
			this.openButton.Enabled = (this.m_lastRenderedFile != null);
		}

		/// <summary>
		/// Process.Start opens the file with its associated application. Any exception, such as a
		/// missing file, is shown in an error message box instead of being thrown.
		/// </summary>
		private void openButton_Click(object sender, System.EventArgs e)
		{
			if (m_lastRenderedFile != null)
			{
				try 
				{
					Process.Start(m_lastRenderedFile);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Language.Common.ERROR, 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
