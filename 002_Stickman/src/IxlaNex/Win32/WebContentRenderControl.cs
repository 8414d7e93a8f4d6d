/*
 * User control that gathers frames-per-second, width, height and camera, then renders on a worker
 * thread. It passes itself to RenderAction.Render as the IRenderActionForm host. The Start button
 * validates the size and launches RenderThread. RenderThread reads the inputs and switches the
 * buttons on the UI thread through Invoke, calls Render, then restores the buttons. The Cancel
 * button clears the ContinueRender flag. Progress is drawn as a bar from PercentDone, and
 * PreviewBuffer is drawn centred in the preview box. StickmanRenderInfo must be assigned before
 * the control loads, because the Load handler reads it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace IxlaNex.Win32
{
	public class WebContentRenderControl : System.Windows.Forms.UserControl, IxlaNex.IRenderActionForm
	{

	/// <summary>
	/// ToString shows the description and size; for example, "Web", 400 and 300 give "Web:
	/// 400x300".
	/// </summary>
	public class ResolutionListItem
	{
		string m_description;
		int m_width;
		int m_height;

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

#region " Windows Form Designer generated code "

	/// <summary>
	/// Raised through ProcessRenderingStarted and ProcessRenderingComplete.
	/// </summary>
	public	event System.EventHandler RenderingStarted;
	public	event System.EventHandler RenderingComplete;
	
	public WebContentRenderControl() : base()
	{
		
		InitializeComponent();
		// InitializeComponent has already attached WebContentRenderForm_Load to Load, so on Load
		// that handler runs first and RenderForm_Load runs second.
		this.Load += new EventHandler(RenderForm_Load);
		this.cancelRenderButton.Click += new EventHandler(this.cancelRenderButton_Click);
		previewBox.Paint += new PaintEventHandler(previewBox_Paint);
		processBox.Paint += new PaintEventHandler(processBox_Paint);
		startButton.Click += new EventHandler(startButton_Click);
		
		if (RenderingStarted != null)
			RenderingStarted(this, new EventArgs());
		if (RenderingComplete != null)
			RenderingComplete(this, new EventArgs());
	}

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
		private IClip m_clip = null;
		public IClip Clip
		{
			get
			{
				return m_clip;
			}
			set
			{
				// The camera picker is hidden whenever a clip is assigned and shown again when the
				// clip is set back to null.
				m_clip = value;
				cameraLabel.Visible = (m_clip == null);
				cameraComboBox.Visible = (m_clip == null);
			}
		}
	
		public bool UseAntigrain
		{
			get
			{
				return m_useAntigrain;
			}
			set
			{
				m_useAntigrain = value;
			}
		}
		
	public void ProcessRenderingStarted()
	{
		if (RenderingStarted != null)
			RenderingStarted(this, new EventArgs());
	}
	
	public void ProcessRenderingComplete()
	{
		if (RenderingComplete != null)
			RenderingComplete(this, new EventArgs());
	}

	public void RefreshCameras()
	{
		// Index 0 is always the design-camera entry, which SelectedCamera depends on. Items are
		// appended without clearing, so each call adds the whole list again.
		cameraComboBox.Items.Add("(" + IxlaNex.Language.Rendering.DESIGN + ")");
		string[] cameraList = m_stickmanDocument.GetCameraes();
		foreach (string cameraName in cameraList)
			cameraComboBox.Items.Add(cameraName);
	}
	
	public string SelectedCamera
	{
		get
		{
			string camera = (string)cameraComboBox.SelectedItem;
			// Choosing the design entry is reported as null, which RenderingCamera maps to the
			// design camera.
			if (camera == (string)cameraComboBox.Items[0]) camera = null;
			return camera;
		}
		set
		{
			if (cameraComboBox.Items.Count == 0) return;
			// Null selects the design entry. With an empty list the setter does nothing.
			if ((object)value == null) cameraComboBox.SelectedItem = cameraComboBox.Items[0];
			else cameraComboBox.SelectedItem = value;
		}
	}

	int m_lastRenderedResolutionWidth;
	int m_lastRenderedResolutionHeight;
	
	public int LastRenderedResolutionWidth
	{
		get
		{
			return m_lastRenderedResolutionWidth;
		}
		set
		{
			m_lastRenderedResolutionWidth = value;
		}
	}

	public int LastRenderedResolutionHeight
	{
		get
		{
			return m_lastRenderedResolutionHeight;
		}
		set
		{
			m_lastRenderedResolutionHeight = value;
		}
	}

	RENDER_TYPE m_lastRenderedFormat;
	
	public RENDER_TYPE LastRenderedFormat
	{
		get
		{
			return m_lastRenderedFormat;
		}
		set
		{
			m_lastRenderedFormat = value;
		}
	}
	
	string m_lastRenderedFile;

	public string LastRenderedFile
	{
		get
		{
			return m_lastRenderedFile;
		}
		set
		{
			m_lastRenderedFile = value;
		}
	}

	public Control ProcessBox
	{
		get
		{
			return processBox;
		}
	}
	
	public Label ProcessLabel
	{
		get
		{
			return processLabel;
		}
	}
	
	/// <summary>
	/// Expected range is 0 to 100; processBox_Paint scales the bar by it.
	/// </summary>
	int m_percentDone = 0;
	public int PercentDone
	{
		get
		{
			return m_percentDone;
		}
		set
		{
			m_percentDone = value;
		}
	}

	/// <summary>
	/// Nothing in this control sets the flag to true.
	/// </summary>
	bool m_continueRender = false;

	public bool ContinueRender
	{
		get
		{
			return m_continueRender;
		}
		set
		{
			m_continueRender = value;
		}
	}

	/// <summary>
	/// Drawn centred by previewBox_Paint; a null buffer leaves the box unpainted.
	/// </summary>
	Bitmap m_previewBuffer = null;
	public Bitmap PreviewBuffer
	{
		get
		{
			return m_previewBuffer;
		}
		set
		{
			m_previewBuffer = value;
		}
	}
	
	public Control PreviewBox
	{
		get
		{
			return previewBox;
		}
	}

	StickmanDocument m_stickmanDocument;

	public StickmanDocument StickmanDocument
	{
		get
		{
			return m_stickmanDocument;
		}
		set
		{
			m_stickmanDocument = value;
		}
	}

	int m_startFrame;
	int m_endFrame;

	public int StartFrame
	{
		get
		{
			return m_startFrame;
		}
		set
		{
			m_startFrame = value;
		}
	}

	public int EndFrame
	{
		get
		{
			return m_endFrame;
		}
		set
		{
			m_endFrame = value;
		}
	}

	StickmanRenderInfo		m_stickmanRenderInfo;
	
	public StickmanRenderInfo StickmanRenderInfo
	{
		get
		{
			return m_stickmanRenderInfo;
		}
		set
		{
			m_stickmanRenderInfo = value;
			
			if (m_stickmanRenderInfo != null)
			{
				// Seeds the last-rendered size from the render info, so the Flash HTML dialog has
				// a size before any render has run.
				m_lastRenderedResolutionWidth = m_stickmanRenderInfo.RenderWidth;
				m_lastRenderedResolutionHeight = m_stickmanRenderInfo.RenderHeight;
			}
		}
	}

	string m_outputFolder;
	
	public string OutputFolder
	{
		get
		{
			return m_outputFolder;
		}
		set
		{
			m_outputFolder = value;
		}
	}

	int m_renderBoxWidth = 0;

	public int RenderBoxWidth
	{
		get
		{
			return m_renderBoxWidth;
		}
		set
		{
			m_renderBoxWidth = value;
		}
	}

	int m_renderBoxHeight = 0;

	public int RenderBoxHeight
	{
		get
		{
			return m_renderBoxHeight;
		}
		set
		{
			m_renderBoxHeight = value;
		}
	}

	
	CultureThread			m_renderThread;

	IxlaNex.MatrixElement m_designCamera;

	public IxlaNex.MatrixElement DesignCamera
	{
		get
		{
			return m_designCamera;
		}
		set
		{
			m_designCamera = value;
		}
	}


	void RenderForm_Load(object sender,EventArgs e)
	{
		// Throws if StickmanRenderInfo was not set before Load. The values shown in the fields
		// override the designer defaults of 400x300 and 25 fps.
		this.framesPerSecondNumeric.Value = (decimal)m_stickmanRenderInfo.FramesPerSecond;
		this.customX.Text = m_stickmanRenderInfo.RenderWidth.ToString();
		this.customY.Text = m_stickmanRenderInfo.RenderHeight.ToString();
	}

	public Matrix RenderingCamera(string camera, float time)
	{
		// A null name selects the design camera. Otherwise the camera's frame manager is fetched
		// from the document and sampled at the given time.
		if ((object)camera == null) return m_designCamera.Matrix;

		CameraFrameManager cameraManager = ((CameraFrameManager)m_stickmanDocument.FrameManager(IxlaNex.STICKMAN_TOOL_TYPE.CAMERA, camera, true));
		return cameraManager.CameraAt(time).Matrix;
	}

	private void RenderThread()
	{
		// The format is fixed here; this control offers no format choice.
		IxlaNex.RENDER_TYPE format = IxlaNex.RENDER_TYPE.SINGLE_FRAMES;

		int startFrame = m_startFrame;
		int endFrame = m_endFrame;

		int width = 0;
		int height = 0;
		int framesPerSecond = 0;

		string camera = this.SelectedCamera;

		// The controls are read and the buttons set on the UI thread.
		Invoke(new MethodInvoker(delegate
		{
			// Parsing succeeds because startButton_Click starts this thread only after
			// ValidateFormat has accepted both fields as 1 to 3000.
			width = int.Parse(customX.Text.ToString());
			height = int.Parse(customY.Text.ToString());
			
			framesPerSecond = (int)framesPerSecondNumeric.Value;

			this.startButton.Enabled = false;
			this.cancelRenderButton.Enabled = true;
		}));
		
		// Render runs on this worker thread, so the button reset below happens only after it
		// returns.
		IxlaNex.RenderAction.Render(this, this.FindForm(), startFrame, endFrame, format, width, height, framesPerSecond, m_outputFolder, camera, true);

		Invoke(new MethodInvoker(delegate
		{
			this.startButton.Enabled = true;
			this.cancelRenderButton.Enabled = false;
		}));
	}
	
	private void startButton_Click(object sender,EventArgs e)
	{
		if (ValidateFormat())
		{
			// The reference is kept in m_renderThread; the thread is not joined.
			CultureThread thread = new CultureThread(new ThreadStart(this.RenderThread));
			
			thread.Start();
			m_renderThread = thread;
		}
	}
	
	private void processBox_Paint(object sender, PaintEventArgs e)
	{
		e.Graphics.Clear(processBox.BackColor);
		// The bar width is the box width times PercentDone/100; for example, 152 px at 40 gives
		// 60.8 px.
		e.Graphics.FillRectangle(
			Brushes.DarkBlue,
			0,
			0,
			processBox.Width*((float)m_percentDone/100),
			processBox.Height);
	}
	
	private void previewBox_Paint(object sender, PaintEventArgs e)
	{
		if (m_previewBuffer != null)
		{
			e.Graphics.Clear(Color.Black);
			// Centres the image, which may overflow the box. For a 216x168 box and a 400x300
			// image, x = 108 - 200 = -92 and y = 84 - 150 = -66, so equal parts are clipped on
			// each side.
			float x = previewBox.Width/2f - m_previewBuffer.Width/2f;
			float y = previewBox.Height/2f - m_previewBuffer.Height/2f;
			e.Graphics.DrawImage(m_previewBuffer,x,y);
		}
	}

	private void cancelRenderButton_Click(object sender, EventArgs e)
	{
		// This only clears the flag exposed through ContinueRender; nothing here stops the thread
		// directly.
		m_continueRender = false;
	}

	private void flashHtmlButton_Click(object sender, EventArgs e)
	{
		string file = "test.swf";
		// Only the file name, not its folder, is passed on. Before any render, the fallback name
		// is used.
		if (m_lastRenderedFile != null)
			file = Path.GetFileName(m_lastRenderedFile);
		
		FlashHtmlForm flashHtmlForm = new FlashHtmlForm();
		flashHtmlForm.File = file;
		flashHtmlForm.ResolutionWidth = m_lastRenderedResolutionWidth;
		flashHtmlForm.ResolutionHeight = m_lastRenderedResolutionHeight;
		flashHtmlForm.ShowDialog();
	}

	private bool m_useAntigrain = false;

	/// <summary>
	/// Both fields are always checked, so both can show an error at once. A parse failure and an
	/// out-of-range value both land in the catch and show VALID_RANGE. For example, "0", "3001" and
	/// "abc" are rejected, while "3000" passes.
	/// </summary>
	private bool ValidateFormat()
	{
		bool result = true; 
		
		this.errorProvider.SetError(this.customX, null);
		this.errorProvider.SetError(this.customY, null);

		try
		{
			int w = int.Parse(customX.Text);
			if (w <= 0 || w > 3000)
				throw new Exception(IxlaNex.Language.Rendering.INVALID_WIDTH);
		}
		catch
		{
			result = false;
			errorProvider.SetError(this.customX, IxlaNex.Language.Rendering.VALID_RANGE);
		}

		try
		{
			int h = int.Parse(customY.Text);
			if (h <= 0 || h > 3000)
				throw new Exception(IxlaNex.Language.Rendering.INVALID_HEIGHT);
		}
		catch
		{
			result = false;
			errorProvider.SetError(this.customY, IxlaNex.Language.Rendering.VALID_RANGE);
		}

		return result;
	}

	private void setDefaultButton_Click(object sender, EventArgs e)
	{
		if (ValidateFormat()) {
			// Writes into the StickmanRenderInfo object the host supplied, only when both fields
			// are valid.
			m_stickmanRenderInfo.RenderWidth = int.Parse(customX.Text);
			m_stickmanRenderInfo.RenderHeight = int.Parse(customY.Text);
		}
	}
	
	private void WebContentRenderForm_Load(object sender, System.EventArgs e)
	{
		Label9.Text = IxlaNex.Language.Rendering.FRAMES_PER_SECOND;
		label1.Text = IxlaNex.Language.Rendering.RESOLUTION;
		Label7.Text = IxlaNex.Language.Common.PROCESS;
		previewLabel.Text = IxlaNex.Language.Common.PREVIEW;
		setDefaultButton.Text = IxlaNex.Language.Rendering.SET_DEFAULT;
		startButton.Text = IxlaNex.Language.Common.START + "...";
		cancelRenderButton.Text =  IxlaNex.Language.Common.CANCEL;
		flashHtmlButton.Text = IxlaNex.Language.Rendering.FLASH_HTML_CODE;
		openButton.Text = IxlaNex.Language.Menu.OPEN + "...";
		// Appends the frame range to the text on each Load; for example, frames 0 to 100 add "
		// 0-100".
		this.Text = this.Text + " " + m_startFrame + "-" + m_endFrame;
	
		StickmanLayout.Colors.SetImportantButton(this.startButton);
	}

	public void RefreshOpenButton()
	{
		// Enabled only once a rendered file path has been recorded.
		openButton.Enabled = (m_lastRenderedFile != null);
	}

	private void openButton_Click(object sender, System.EventArgs e)
	{
		if (m_lastRenderedFile != null)
		{
			try
			{
				// Process.Start opens the file with its associated program. Any failure is shown
				// in an error box rather than thrown.
				Process.Start(m_lastRenderedFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, IxlaNex.Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
	
	internal System.Windows.Forms.Label Label7;
	internal System.Windows.Forms.Label previewLabel;
	internal System.Windows.Forms.PictureBox previewBox;
	internal System.Windows.Forms.Button startButton;
	internal System.Windows.Forms.Label Label9;
	internal System.Windows.Forms.NumericUpDown framesPerSecondNumeric;
	
	internal System.Windows.Forms.ErrorProvider errorProvider;
	internal System.Windows.Forms.PictureBox processBox;
	internal System.Windows.Forms.Label processLabel;
	private System.Windows.Forms.Label label1;
	internal System.Windows.Forms.Button flashHtmlButton;
	private System.Windows.Forms.TextBox customX;
	internal System.Windows.Forms.Label label2;
	private System.Windows.Forms.Button setDefaultButton;
	private System.Windows.Forms.TextBox customY;
	internal System.Windows.Forms.Button openButton;
	internal System.Windows.Forms.ComboBox cameraComboBox;
	internal System.Windows.Forms.Label cameraLabel;
	private System.ComponentModel.IContainer components = null;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		internal System.Windows.Forms.Button cancelRenderButton;
		/// <summary>
		/// The Flash HTML button starts hidden and sits at the Start button's position. Cancel and
		/// Open start disabled.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		this.Label7 = new System.Windows.Forms.Label();
		processLabel = new System.Windows.Forms.Label();
		previewLabel = new System.Windows.Forms.Label();
		previewBox = new System.Windows.Forms.PictureBox();
		startButton = new System.Windows.Forms.Button();
		Label9 = new System.Windows.Forms.Label();
		framesPerSecondNumeric = new System.Windows.Forms.NumericUpDown();
		errorProvider = new System.Windows.Forms.ErrorProvider();
		processBox = new System.Windows.Forms.PictureBox();
		cancelRenderButton = new System.Windows.Forms.Button();
		label1 = new System.Windows.Forms.Label();
		flashHtmlButton = new System.Windows.Forms.Button();
		customX = new System.Windows.Forms.TextBox();
		customY = new System.Windows.Forms.TextBox();
		label2 = new System.Windows.Forms.Label();
		setDefaultButton = new System.Windows.Forms.Button();
		openButton = new System.Windows.Forms.Button();
		cameraLabel = new System.Windows.Forms.Label();
		cameraComboBox = new System.Windows.Forms.ComboBox();
		((System.ComponentModel.ISupportInitialize)(framesPerSecondNumeric)).BeginInit();
		this.SuspendLayout();
			// 
			// Label7
			// 
		Label7.Location = new System.Drawing.Point(16, 72);
		Label7.Name = "Label7";
		Label7.Size = new System.Drawing.Size(120, 23);
		Label7.TabIndex = 7;
		Label7.Text = "Process";
			// 
			// processLabel
			// 
		processLabel.Location = new System.Drawing.Point(304, 72);
		processLabel.Name = "processLabel";
		processLabel.Size = new System.Drawing.Size(48, 23);
		processLabel.TabIndex = 8;
		processLabel.Text = "0 %";
		processLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// previewLabel
			// 
		previewLabel.Location = new System.Drawing.Point(16, 104);
		previewLabel.Name = "previewLabel";
		previewLabel.Size = new System.Drawing.Size(120, 23);
		previewLabel.TabIndex = 9;
		previewLabel.Text = "Preview";
			// 
			// previewBox
			// 
		previewBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		previewBox.BackColor = System.Drawing.Color.Black;
		previewBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		previewBox.Location = new System.Drawing.Point(144, 104);
		previewBox.Name = "previewBox";
		previewBox.Size = new System.Drawing.Size(216, 168);
		previewBox.TabIndex = 19;
		previewBox.TabStop = false;
			// 
			// startButton
			// 
		startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		startButton.BackColor = System.Drawing.SystemColors.Control;
		startButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		startButton.Location = new System.Drawing.Point(144, 280);
		startButton.Name = "startButton";
		startButton.Size = new System.Drawing.Size(64, 23);
		startButton.TabIndex = 10;
		startButton.Text = "Start...";
			// 
			// Label9
			// 
		Label9.Location = new System.Drawing.Point(16, 16);
		Label9.Name = "Label9";
		Label9.Size = new System.Drawing.Size(136, 23);
		Label9.TabIndex = 0;
		Label9.Text = "Frames Per Second";
			// 
			// framesPerSecondNumeric
			// 
		framesPerSecondNumeric.Location = new System.Drawing.Point(144, 16);
		framesPerSecondNumeric.Name = "framesPerSecondNumeric";
		framesPerSecondNumeric.Size = new System.Drawing.Size(56, 20);
		framesPerSecondNumeric.TabIndex = 1;
		framesPerSecondNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		framesPerSecondNumeric.Value = new decimal(new int[] {
																25,
																0,
																0,
																0});
			// 
			// errorProvider
			// 
		errorProvider.ContainerControl = this;
			// 
			// processBox
			// 
		processBox.BackColor = System.Drawing.SystemColors.Control;
		processBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		processBox.Location = new System.Drawing.Point(144, 72);
		processBox.Name = "processBox";
		processBox.Size = new System.Drawing.Size(152, 24);
		processBox.TabIndex = 25;
		processBox.TabStop = false;
			// 
			// cancelRenderButton
			// 
		cancelRenderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		cancelRenderButton.BackColor = System.Drawing.SystemColors.Control;
		cancelRenderButton.Enabled = false;
		cancelRenderButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		cancelRenderButton.Location = new System.Drawing.Point(216, 280);
		cancelRenderButton.Name = "cancelRenderButton";
		cancelRenderButton.Size = new System.Drawing.Size(64, 23);
		cancelRenderButton.TabIndex = 11;
		cancelRenderButton.Text = "Cancel";
			// 
			// label1
			// 
		label1.Location = new System.Drawing.Point(16, 40);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(96, 23);
		label1.TabIndex = 2;
		label1.Text = "Resolution";
			// 
			// flashHtmlButton
			// 
		flashHtmlButton.Anchor = (((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		flashHtmlButton.BackColor = System.Drawing.SystemColors.Control;
		flashHtmlButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		flashHtmlButton.Location = new System.Drawing.Point(144, 280);
		flashHtmlButton.Name = "flashHtmlButton";
		flashHtmlButton.Size = new System.Drawing.Size(216, 23);
		flashHtmlButton.TabIndex = 12;
		flashHtmlButton.Text = "Flash Html Code";
		flashHtmlButton.Visible = false;
		flashHtmlButton.Click += new System.EventHandler(this.flashHtmlButton_Click);
			// 
			// customX
			// 
		customX.Location = new System.Drawing.Point(144, 40);
		customX.Name = "customX";
		customX.Size = new System.Drawing.Size(48, 20);
		customX.TabIndex = 3;
		customX.Text = "400";
		customX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// customY
			// 
		customY.Location = new System.Drawing.Point(208, 40);
		customY.Name = "customY";
		customY.Size = new System.Drawing.Size(48, 20);
		customY.TabIndex = 5;
		customY.Text = "300";
		customY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label2
			// 
		label2.Location = new System.Drawing.Point(192, 40);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(16, 23);
		label2.TabIndex = 4;
		label2.Text = "x";
		label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// setDefaultButton
			// 
		setDefaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		setDefaultButton.BackColor = System.Drawing.SystemColors.Control;
		setDefaultButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		setDefaultButton.Location = new System.Drawing.Point(264, 40);
		setDefaultButton.Name = "setDefaultButton";
		setDefaultButton.Size = new System.Drawing.Size(96, 23);
		setDefaultButton.TabIndex = 6;
		setDefaultButton.Text = "Set Default";
		setDefaultButton.Click += new System.EventHandler(this.setDefaultButton_Click);
			// 
			// openButton
			// 
		openButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		openButton.BackColor = System.Drawing.SystemColors.Control;
		openButton.Enabled = false;
		openButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		openButton.Location = new System.Drawing.Point(288, 280);
		openButton.Name = "openButton";
		openButton.Size = new System.Drawing.Size(64, 23);
		openButton.TabIndex = 26;
		openButton.Text = "Open...";
		openButton.Click += new System.EventHandler(this.openButton_Click);
			// 
			// cameraLabel
			// 
		cameraLabel.Location = new System.Drawing.Point(240, 16);
		cameraLabel.Name = "cameraLabel";
		cameraLabel.Size = new System.Drawing.Size(64, 23);
		cameraLabel.TabIndex = 33;
		cameraLabel.Text = "Camera";
			// 
			// cameraComboBox
			// 
		cameraComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		cameraComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		cameraComboBox.Location = new System.Drawing.Point(304, 16);
		cameraComboBox.Name = "cameraComboBox";
		cameraComboBox.Size = new System.Drawing.Size(56, 21);
		cameraComboBox.TabIndex = 34;
			// 
			// WebContentRenderControl
			// 
		this.BackColor = System.Drawing.Color.WhiteSmoke;
		this.Controls.Add(openButton);
		this.Controls.Add(cancelRenderButton);
		this.Controls.Add(startButton);
		this.Controls.Add(cameraLabel);
		this.Controls.Add(cameraComboBox);
		this.Controls.Add(setDefaultButton);
		this.Controls.Add(label2);
		this.Controls.Add(customY);
		this.Controls.Add(customX);
		this.Controls.Add(flashHtmlButton);
		this.Controls.Add(label1);
		this.Controls.Add(processBox);
		this.Controls.Add(framesPerSecondNumeric);
		this.Controls.Add(Label9);
		this.Controls.Add(previewBox);
		this.Controls.Add(previewLabel);
		this.Controls.Add(processLabel);
		this.Controls.Add(Label7);
		this.Name = "WebContentRenderControl";
		this.Size = new System.Drawing.Size(368, 312);
		this.Load += new System.EventHandler(this.WebContentRenderForm_Load);
		((System.ComponentModel.ISupportInitialize)(framesPerSecondNumeric)).EndInit();
		this.ResumeLayout(false);

	}
	
	#endregion

}


}
