/*
 * Gathers render settings for a Stickman document (output format, resolution, camera, frame range
 * and frame rate) and runs the render on a background thread. The two Load handlers apply the
 * interface language and fill the lists from the document's cameras, the StickmanRenderInfo
 * defaults and the key manager. Start validates the inputs, copies the control values into the
 * m_render* fields in PrepareRender, and then starts a CultureThread that calls
 * RenderAction.Render with this form. Progress, preview, cancel and last-file state are shared
 * through properties that the paint and button handlers read. StickmanDocument and
 * StickmanRenderInfo must be set before the form loads.
 */
namespace Stickman {

using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using IxlaNex;

/// <summary>
/// The form implements IRenderActionForm and passes itself to RenderAction.Render, so the public
/// properties below are what the render code sees.
/// </summary>
public class RenderForm : System.Windows.Forms.Form, IRenderActionForm{

	internal System.Windows.Forms.Label    Label1;         //Camera
	internal System.Windows.Forms.ComboBox cameraComboBox; //Camera
	internal System.Windows.Forms.TextBox  resolutionWidthTextBox;
	internal System.Windows.Forms.TextBox  resolutionHeightTextBox;
	internal System.Windows.Forms.Label    Label2;         //x
	internal System.Windows.Forms.Label    Label3;
	internal System.Windows.Forms.Label    Label4;
	internal System.Windows.Forms.TextBox  startFrameTextBox;
	internal System.Windows.Forms.TextBox  endFrameTextBox;
	internal System.Windows.Forms.Label    Label5;
	internal System.Windows.Forms.Label    Label6;
	internal System.Windows.Forms.Label    folderLabel;
	internal System.Windows.Forms.ComboBox formatComboBox;
	internal System.Windows.Forms.Button   saveCameraButton;
	internal System.Windows.Forms.GroupBox outputGroupBox;
	internal System.Windows.Forms.GroupBox framesGroupBox;
	private   System.ComponentModel.IContainer components = null;
	internal System.Windows.Forms.Label    Label7;        //Process
	internal System.Windows.Forms.Label    previewLabel;
	internal System.Windows.Forms.PictureBox previewBox; 
	internal System.Windows.Forms.Button   startButton;
	internal System.Windows.Forms.ComboBox resolutionComboBox;
	internal System.Windows.Forms.RadioButton resolutionCustomRadioButton;
	internal System.Windows.Forms.RadioButton resolutionPresetRadioButton;
	internal System.Windows.Forms.Label         Label9;             //Frames per Second
	internal System.Windows.Forms.NumericUpDown framesPerSecondNumeric; 
	internal System.Windows.Forms.Button      setDefaultFormatButton; //Set as Default
	internal System.Windows.Forms.Button      flashHtmlButton;
	internal System.Windows.Forms.Button      openButton;
	internal System.Windows.Forms.Button      cancelRenderButton;
	/// <summary>
	/// Supplies the camera list through CameraFrameManagers; RefreshCameras and RenderingCamera
	/// read it without a null check.
	/// </summary>
	private StickmanDocument m_stickmanDocument;
	private int m_startFrame;
	private int m_endFrame;
	private StickmanRenderInfo m_stickmanRenderInfo;
	private string m_outputFolder;
	/// <summary>
	/// A value from 0 to 100 is expected here, because processBox_Paint turns it straight into a
	/// bar width.
	/// </summary>
	private int m_percentDone = 0;
	private int m_renderBoxWidth = 0;
	private int m_renderBoxHeight = 0;
	internal System.Windows.Forms.ErrorProvider errorProvider;
	private CultureThread m_renderThread;
	private MatrixElement m_designCamera;
	private Bitmap m_previewBuffer;
	/// <summary>
	/// Created with the form; RenderForm_Load asks it for the RENDER_FLASH functionality to decide
	/// whether the Swf option stays.
	/// </summary>
	private KeyManager m_keyManager = new KeyManager();
	private string m_lastRenderedFile;
	private RENDER_TYPE m_lastRenderedFormat;
	private int m_lastRenderedResolutionWidth;
	private int m_lastRenderedResolutionHeight;
	internal System.Windows.Forms.PictureBox processBox;
	/// <summary>
	/// Cancel sets this to false; clearing it does not stop the thread by itself.
	/// </summary>
	private bool m_continueRender = false;
	internal System.Windows.Forms.Label processLabel;
	private string m_selectedCamera;
	private RENDER_TYPE m_renderFormat;
	/// <summary>
	/// The m_render* fields are filled on the UI thread in PrepareRender so that RenderThread never
	/// has to read controls from the worker thread.
	/// </summary>
	private int m_renderStartFrame;
	private int m_renderEndFrame;
	private int m_renderWidth;
	private int m_renderHeight;
	private int m_renderFramesPerSecond;
	private string m_renderOutputFolder;
	private string m_renderCamera;

	public string SelectedCamera {
		get{return m_selectedCamera;}
		set{m_selectedCamera = value;}
	}

	public int LastRenderedResolutionWidth{
		get{return m_lastRenderedResolutionWidth;}
		set{m_lastRenderedResolutionWidth = value;}
	}
	
	public int LastRenderedResolutionHeight{
		get{return m_lastRenderedResolutionHeight;}
		set{m_lastRenderedResolutionHeight = value;}
	}
	
	public RENDER_TYPE LastRenderedFormat{
		get{return m_lastRenderedFormat;}
		set{m_lastRenderedFormat = value;}
	}
	
	public string LastRenderedFile{
		get{return m_lastRenderedFile;}
		set{m_lastRenderedFile = value;}
	}
	

	public Control ProcessBox{
		get{return processBox;}
	}

	public Label ProcessLabel{
		get{return processLabel;}
	}

	public int PercentDone{
		get{return m_percentDone;}
		set{m_percentDone = value;}
	}

	public bool ContinueRender{
		get{return m_continueRender;}
		set{m_continueRender = value;}
	}

	public Bitmap PreviewBuffer{
		get{return m_previewBuffer;}
		set{m_previewBuffer = value;}
	}
	
	public Control PreviewBox{
		get{return previewBox;}
	}

	public KeyManager KeyManager{
		get{return m_keyManager;}
	}

	public StickmanDocument StickmanDocument{
		get{return m_stickmanDocument;}
		set{m_stickmanDocument = value;}
	}

	public int StartFrame{
		get{return m_startFrame;}
		set{m_startFrame = value;}
	}

	public int EndFrame{
		get{return m_endFrame;}
		set{m_endFrame = value;}
	}

	/// <summary>
	/// Assigning render info also seeds the LastRendered width and height, so the Flash HTML dialog
	/// has a size even before any render has run.
	/// </summary>
	public StickmanRenderInfo StickmanRenderInfo{
		get{return m_stickmanRenderInfo;}
		set{
			m_stickmanRenderInfo = value;
			if(m_stickmanRenderInfo != null){
				m_lastRenderedResolutionWidth  = m_stickmanRenderInfo.RenderWidth;
				m_lastRenderedResolutionHeight = m_stickmanRenderInfo.RenderHeight;
			}
		} 
	}

	public string OutputFolder{
		get{return m_outputFolder;}
		set{m_outputFolder = value;}
	}

	public int RenderBoxWidth{
		get{return m_renderBoxWidth;}
		set{m_renderBoxWidth = value;}
	}

	public int RenderBoxHeight{
		get{return m_renderBoxHeight;}
		set{m_renderBoxHeight = value;}
	}

	public MatrixElement DesignCamera{
		get{return m_designCamera;}
		set{m_designCamera = value;}
	}


	// Class for holding items in the combo box
	public class ResolutionListItem{
	    private string m_description;
		private int m_width;
		private int m_height;

		public string Description{
			get{return m_description;}
			set{m_description = value;}
		}
		
		public int Width{
			get{return m_width;}
			set{m_width = value;}
		}
		
		public int Height{
			get{return m_height;}
			set{m_height = value;}
		}
		
		public override string ToString(){
			// Produces the combo box text, for example "HD 720: 1280x720".
			return m_description+": "+m_width+"x"+m_height;
		}
		
		public ResolutionListItem(string description,int width,int height){
			m_description = description;
			m_width = width;
			m_height = height;
		}
	}


	/// <summary>
	/// The list is filled only when it is empty, so calling this again does not add duplicate
	/// items. The first item added (Preview, 400x300) becomes index 0, which RenderForm_Load
	/// selects by default.
	/// </summary>
	public void RefreshResolutions(){
		
		if(resolutionComboBox.Items.Count==0){
			ResolutionListItem preview  = new ResolutionListItem(Language.Common.PREVIEW,400,300);
			ResolutionListItem multimedia  = new ResolutionListItem(Language.Rendering.MULTIMEDIA,320,240);
			ResolutionListItem dvNtsc      = new ResolutionListItem("NTSC DV",720,480);
			// This item has the same 720x480 size as plain NTSC DV. When RenderForm_Load looks for
			// a preset, it stops at the first match, so a stored 720x480 always selects NTSC DV.
			ResolutionListItem dvNtsc16x9  = new ResolutionListItem("NTSC DV "+Language.Rendering.WIDESCREEN,720,480);
			ResolutionListItem ntsc        = new ResolutionListItem("NTSC "+ Language.Rendering.STANDARD,720,486);
			ResolutionListItem ntscSquare  = new ResolutionListItem("NTSC "+ Language.Rendering.SQUARE,640,480);
			ResolutionListItem ntscCropped = new ResolutionListItem("NTSC "+ Language.Rendering.CROPPED,704,480);
			ResolutionListItem dvPalPiz    = new ResolutionListItem("PAL DV",720,576);
			ResolutionListItem palSquare   = new ResolutionListItem("PAL "+ Language.Rendering.SQUARE ,768,576);
			ResolutionListItem ntscCD      = new ResolutionListItem("NTSC Video CD",352,240);
			ResolutionListItem palCD       = new ResolutionListItem("PAL Video CD",352,288);
			ResolutionListItem hd          = new ResolutionListItem("HD 720",1280,720);
			ResolutionListItem hdFull      = new ResolutionListItem("HD 1080",1920,1080);
			
			resolutionComboBox.Items.Add(preview);
			resolutionComboBox.Items.Add(multimedia);
			resolutionComboBox.Items.Add(dvNtsc);
			resolutionComboBox.Items.Add(dvNtsc16x9);
			resolutionComboBox.Items.Add(ntsc);
			resolutionComboBox.Items.Add(ntscSquare);
			resolutionComboBox.Items.Add(ntscCropped);
			resolutionComboBox.Items.Add(dvPalPiz);
			resolutionComboBox.Items.Add(palSquare);
			resolutionComboBox.Items.Add(ntscCD);
			resolutionComboBox.Items.Add(palCD);
			resolutionComboBox.Items.Add(hd);
			resolutionComboBox.Items.Add(hdFull);
		}
	}

	
	/// <summary>
	/// Index 0 is always the design-camera entry, and PrepareRender maps that entry to a null
	/// camera. The items are appended without clearing the list, so calling this a second time adds
	/// the cameras again.
	/// </summary>
	public void RefreshCameras(){
		cameraComboBox.Items.Add("("+Language.Rendering.DESIGN+")");
		foreach(DictionaryEntry cameraFrameManager in m_stickmanDocument.CameraFrameManagers)
			cameraComboBox.Items.Add(cameraFrameManager.Key);
	}



	/// <summary>
	/// InitializeComponent subscribes RenderForm_Load_1 before this constructor subscribes
	/// RenderForm_Load. The language texts are therefore applied before the lists are filled.
	/// </summary>
	public RenderForm(){
		//
		// Necesario para admitir el Diseñador de Windows Forms
		//
		InitializeComponent();

		this.Load +=new EventHandler(RenderForm_Load);
		cancelRenderButton.Click +=new EventHandler(cancelRenderButton_Click);
		flashHtmlButton.Click +=new EventHandler(flashHtmlButton_Click);
		previewBox.Paint +=new PaintEventHandler(previewBox_Paint);
		processBox.Paint +=new PaintEventHandler(processBox_Paint);
		resolutionPresetRadioButton.CheckedChanged += new EventHandler(resolutionPresetRadioButton_CheckedChanged);
		setDefaultFormatButton.Click +=new EventHandler(setDefaultFormatButton_Click);
		startButton.Click +=new EventHandler(startButton_Click);
	}

	protected override void Dispose(bool disposing){
		if(disposing && components != null){
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: preset resolution is checked with the custom width and height boxes
	/// disabled, Cancel and Open start disabled, and the frame rate defaults to 25. The format
	/// items "Avi" and "Swf (Flash)" are the exact strings the click handlers compare against.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent(){
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenderForm));
		this.Label1 = new System.Windows.Forms.Label();
		this.cameraComboBox = new System.Windows.Forms.ComboBox();
		this.outputGroupBox = new System.Windows.Forms.GroupBox();
		this.Label2 = new System.Windows.Forms.Label();
		this.resolutionHeightTextBox = new System.Windows.Forms.TextBox();
		this.resolutionWidthTextBox = new System.Windows.Forms.TextBox();
		this.resolutionCustomRadioButton = new System.Windows.Forms.RadioButton();
		this.resolutionComboBox = new System.Windows.Forms.ComboBox();
		this.resolutionPresetRadioButton = new System.Windows.Forms.RadioButton();
		this.Label3 = new System.Windows.Forms.Label();
		this.formatComboBox = new System.Windows.Forms.ComboBox();
		this.setDefaultFormatButton = new System.Windows.Forms.Button();
		this.Label4 = new System.Windows.Forms.Label();
		this.startFrameTextBox = new System.Windows.Forms.TextBox();
		this.endFrameTextBox = new System.Windows.Forms.TextBox();
		this.Label5 = new System.Windows.Forms.Label();
		this.Label6 = new System.Windows.Forms.Label();
		this.folderLabel = new System.Windows.Forms.Label();
		this.saveCameraButton = new System.Windows.Forms.Button();
		this.framesGroupBox = new System.Windows.Forms.GroupBox();
		this.Label7 = new System.Windows.Forms.Label();
		this.processLabel = new System.Windows.Forms.Label();
		this.previewLabel = new System.Windows.Forms.Label();
		this.previewBox = new System.Windows.Forms.PictureBox();
		this.startButton = new System.Windows.Forms.Button();
		this.flashHtmlButton = new System.Windows.Forms.Button();
		this.Label9 = new System.Windows.Forms.Label();
		this.framesPerSecondNumeric = new System.Windows.Forms.NumericUpDown();
		this.errorProvider = new System.Windows.Forms.ErrorProvider();
		this.processBox = new System.Windows.Forms.PictureBox();
		this.cancelRenderButton = new System.Windows.Forms.Button();
		this.openButton = new System.Windows.Forms.Button();
		this.outputGroupBox.SuspendLayout();
		this.framesGroupBox.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
		this.SuspendLayout();
		// 
		// Label1
		// 
		this.Label1.Location = new System.Drawing.Point(8, 16);
		this.Label1.Name = "Label1";
		this.Label1.Size = new System.Drawing.Size(64, 23);
		this.Label1.TabIndex = 0;
		this.Label1.Text = "Camera";
		// 
		// cameraComboBox
		// 
		this.cameraComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.cameraComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cameraComboBox.Location = new System.Drawing.Point(104, 16);
		this.cameraComboBox.Name = "cameraComboBox";
		this.cameraComboBox.Size = new System.Drawing.Size(176, 21);
		this.cameraComboBox.TabIndex = 1;
		// 
		// outputGroupBox
		// 
		this.outputGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.outputGroupBox.Controls.Add(this.Label2);
		this.outputGroupBox.Controls.Add(this.resolutionHeightTextBox);
		this.outputGroupBox.Controls.Add(this.resolutionWidthTextBox);
		this.outputGroupBox.Controls.Add(this.resolutionCustomRadioButton);
		this.outputGroupBox.Controls.Add(this.resolutionComboBox);
		this.outputGroupBox.Controls.Add(this.resolutionPresetRadioButton);
		this.outputGroupBox.Controls.Add(this.Label3);
		this.outputGroupBox.Controls.Add(this.formatComboBox);
		this.outputGroupBox.Controls.Add(this.setDefaultFormatButton);
		this.outputGroupBox.Location = new System.Drawing.Point(16, 40);
		this.outputGroupBox.Name = "outputGroupBox";
		this.outputGroupBox.Size = new System.Drawing.Size(328, 136);
		this.outputGroupBox.TabIndex = 2;
		this.outputGroupBox.TabStop = false;
		this.outputGroupBox.Text = "Format";
		// 
		// Label2
		// 
		this.Label2.Location = new System.Drawing.Point(168, 72);
		this.Label2.Name = "Label2";
		this.Label2.Size = new System.Drawing.Size(16, 23);
		this.Label2.TabIndex = 5;
		this.Label2.Text = "x";
		// 
		// resolutionHeightTextBox
		// 
		this.resolutionHeightTextBox.Enabled = false;
		this.resolutionHeightTextBox.Location = new System.Drawing.Point(184, 72);
		this.resolutionHeightTextBox.Name = "resolutionHeightTextBox";
		this.resolutionHeightTextBox.Size = new System.Drawing.Size(40, 21);
		this.resolutionHeightTextBox.TabIndex = 4;
		this.resolutionHeightTextBox.Text = "";
		this.resolutionHeightTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		// 
		// resolutionWidthTextBox
		// 
		this.resolutionWidthTextBox.Enabled = false;
		this.resolutionWidthTextBox.Location = new System.Drawing.Point(120, 72);
		this.resolutionWidthTextBox.Name = "resolutionWidthTextBox";
		this.resolutionWidthTextBox.Size = new System.Drawing.Size(40, 21);
		this.resolutionWidthTextBox.TabIndex = 3;
		this.resolutionWidthTextBox.Text = "";
		this.resolutionWidthTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		// 
		// resolutionCustomRadioButton
		// 
		this.resolutionCustomRadioButton.Location = new System.Drawing.Point(8, 72);
		this.resolutionCustomRadioButton.Name = "resolutionCustomRadioButton";
		this.resolutionCustomRadioButton.Size = new System.Drawing.Size(112, 24);
		this.resolutionCustomRadioButton.TabIndex = 2;
		this.resolutionCustomRadioButton.Text = "Custom";
		// 
		// resolutionComboBox
		// 
		this.resolutionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.resolutionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.resolutionComboBox.Location = new System.Drawing.Point(120, 48);
		this.resolutionComboBox.Name = "resolutionComboBox";
		this.resolutionComboBox.Size = new System.Drawing.Size(200, 21);
		this.resolutionComboBox.TabIndex = 1;
		// 
		// resolutionPresetRadioButton
		// 
		this.resolutionPresetRadioButton.Checked = true;
		this.resolutionPresetRadioButton.Location = new System.Drawing.Point(8, 48);
		this.resolutionPresetRadioButton.Name = "resolutionPresetRadioButton";
		this.resolutionPresetRadioButton.Size = new System.Drawing.Size(112, 24);
		this.resolutionPresetRadioButton.TabIndex = 0;
		this.resolutionPresetRadioButton.TabStop = true;
		this.resolutionPresetRadioButton.Text = "Preset";
		// 
		// Label3
		// 
		this.Label3.Location = new System.Drawing.Point(8, 16);
		this.Label3.Name = "Label3";
		this.Label3.Size = new System.Drawing.Size(96, 23);
		this.Label3.TabIndex = 3;
		this.Label3.Text = "Type";
		// 
		// formatComboBox
		// 
		this.formatComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.formatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.formatComboBox.Items.AddRange(new object[] {
			"Avi",
			"Swf (Flash)"});
		this.formatComboBox.Location = new System.Drawing.Point(120, 19);
		this.formatComboBox.Name = "formatComboBox";
		this.formatComboBox.Size = new System.Drawing.Size(200, 21);
		this.formatComboBox.TabIndex = 4;
		// 
		// setDefaultFormatButton
		// 
		this.setDefaultFormatButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.setDefaultFormatButton.BackColor = System.Drawing.SystemColors.Control;
		this.setDefaultFormatButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.setDefaultFormatButton.Location = new System.Drawing.Point(120, 96);
		this.setDefaultFormatButton.Name = "setDefaultFormatButton";
		this.setDefaultFormatButton.Size = new System.Drawing.Size(200, 24);
		this.setDefaultFormatButton.TabIndex = 12;
		this.setDefaultFormatButton.Text = "Set Default";
		// 
		// Label4
		// 
		this.Label4.Location = new System.Drawing.Point(8, 48);
		this.Label4.Name = "Label4";
		this.Label4.Size = new System.Drawing.Size(72, 23);
		this.Label4.TabIndex = 5;
		this.Label4.Text = "Start Frame";
		// 
		// startFrameTextBox
		// 
		this.startFrameTextBox.Location = new System.Drawing.Point(104, 48);
		this.startFrameTextBox.Name = "startFrameTextBox";
		this.startFrameTextBox.Size = new System.Drawing.Size(72, 21);
		this.startFrameTextBox.TabIndex = 6;
		this.startFrameTextBox.Text = "";
		this.startFrameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		// 
		// endFrameTextBox
		// 
		this.endFrameTextBox.Location = new System.Drawing.Point(104, 72);
		this.endFrameTextBox.Name = "endFrameTextBox";
		this.endFrameTextBox.Size = new System.Drawing.Size(72, 21);
		this.endFrameTextBox.TabIndex = 8;
		this.endFrameTextBox.Text = "";
		this.endFrameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
		// 
		// Label5
		// 
		this.Label5.Location = new System.Drawing.Point(8, 72);
		this.Label5.Name = "Label5";
		this.Label5.Size = new System.Drawing.Size(72, 23);
		this.Label5.TabIndex = 7;
		this.Label5.Text = "End Frame";
		// 
		// Label6
		// 
		this.Label6.Location = new System.Drawing.Point(16, 184);
		this.Label6.Name = "Label6";
		this.Label6.Size = new System.Drawing.Size(96, 23);
		this.Label6.TabIndex = 9;
		this.Label6.Text = "Folder";
		// 
		// folderLabel
		// 
		this.folderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.folderLabel.BackColor = System.Drawing.Color.White;
		this.folderLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.folderLabel.Location = new System.Drawing.Point(136, 184);
		this.folderLabel.Name = "folderLabel";
		this.folderLabel.Size = new System.Drawing.Size(504, 23);
		this.folderLabel.TabIndex = 10;
		// 
		// saveCameraButton
		// 
		this.saveCameraButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.saveCameraButton.BackColor = System.Drawing.SystemColors.Control;
		this.saveCameraButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.saveCameraButton.Location = new System.Drawing.Point(104, 96);
		this.saveCameraButton.Name = "saveCameraButton";
		this.saveCameraButton.Size = new System.Drawing.Size(176, 23);
		this.saveCameraButton.TabIndex = 13;
		this.saveCameraButton.Text = "Save";
		this.saveCameraButton.Visible = false;
		// 
		// framesGroupBox
		// 
		this.framesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.framesGroupBox.Controls.Add(this.Label1);
		this.framesGroupBox.Controls.Add(this.endFrameTextBox);
		this.framesGroupBox.Controls.Add(this.Label5);
		this.framesGroupBox.Controls.Add(this.cameraComboBox);
		this.framesGroupBox.Controls.Add(this.saveCameraButton);
		this.framesGroupBox.Controls.Add(this.startFrameTextBox);
		this.framesGroupBox.Controls.Add(this.Label4);
		this.framesGroupBox.Location = new System.Drawing.Point(352, 40);
		this.framesGroupBox.Name = "framesGroupBox";
		this.framesGroupBox.Size = new System.Drawing.Size(288, 136);
		this.framesGroupBox.TabIndex = 14;
		this.framesGroupBox.TabStop = false;
		this.framesGroupBox.Text = "Frames";
		// 
		// Label7
		// 
		this.Label7.Location = new System.Drawing.Point(16, 216);
		this.Label7.Name = "Label7";
		this.Label7.Size = new System.Drawing.Size(88, 23);
		this.Label7.TabIndex = 15;
		this.Label7.Text = "Process";
		// 
		// processLabel
		// 
		this.processLabel.Location = new System.Drawing.Point(296, 216);
		this.processLabel.Name = "processLabel";
		this.processLabel.Size = new System.Drawing.Size(48, 23);
		this.processLabel.TabIndex = 17;
		this.processLabel.Text = "0 %";
		this.processLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
		// 
		// previewLabel
		// 
		this.previewLabel.Location = new System.Drawing.Point(16, 256);
		this.previewLabel.Name = "previewLabel";
		this.previewLabel.Size = new System.Drawing.Size(104, 23);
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
		this.previewBox.Location = new System.Drawing.Point(136, 256);
		this.previewBox.Name = "previewBox";
		this.previewBox.Size = new System.Drawing.Size(504, 216);
		this.previewBox.TabIndex = 19;
		this.previewBox.TabStop = false;
		// 
		// startButton
		// 
		this.startButton.BackColor = System.Drawing.Color.PowderBlue;
		this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.startButton.Location = new System.Drawing.Point(352, 216);
		this.startButton.Name = "startButton";
		this.startButton.Size = new System.Drawing.Size(64, 23);
		this.startButton.TabIndex = 21;
		this.startButton.Text = "Start...";
		// 
		// flashHtmlButton
		// 
		this.flashHtmlButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.flashHtmlButton.BackColor = System.Drawing.SystemColors.Control;
		this.flashHtmlButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.flashHtmlButton.Location = new System.Drawing.Point(136, 480);
		this.flashHtmlButton.Name = "flashHtmlButton";
		this.flashHtmlButton.Size = new System.Drawing.Size(504, 24);
		this.flashHtmlButton.TabIndex = 2;
		this.flashHtmlButton.Text = "Flash Html Code";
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
		this.framesPerSecondNumeric.Size = new System.Drawing.Size(56, 21);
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
		this.processBox.Location = new System.Drawing.Point(136, 216);
		this.processBox.Name = "processBox";
		this.processBox.Size = new System.Drawing.Size(152, 24);
		this.processBox.TabIndex = 25;
		this.processBox.TabStop = false;
		// 
		// cancelRenderButton
		// 
		this.cancelRenderButton.BackColor = System.Drawing.SystemColors.Control;
		this.cancelRenderButton.Enabled = false;
		this.cancelRenderButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.cancelRenderButton.Location = new System.Drawing.Point(424, 216);
		this.cancelRenderButton.Name = "cancelRenderButton";
		this.cancelRenderButton.Size = new System.Drawing.Size(64, 23);
		this.cancelRenderButton.TabIndex = 26;
		this.cancelRenderButton.Text = "Cancel";
		// 
		// openButton
		// 
		this.openButton.BackColor = System.Drawing.SystemColors.Control;
		this.openButton.Enabled = false;
		this.openButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
		this.openButton.Location = new System.Drawing.Point(496, 216);
		this.openButton.Name = "openButton";
		this.openButton.Size = new System.Drawing.Size(64, 23);
		this.openButton.TabIndex = 27;
		this.openButton.Text = "Open...";
		this.openButton.Click += new System.EventHandler(this.openButton_Click);
		// 
		// RenderForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
		this.BackColor = System.Drawing.Color.AliceBlue;
		this.ClientSize = new System.Drawing.Size(648, 510);
		this.Controls.Add(this.openButton);
		this.Controls.Add(this.cancelRenderButton);
		this.Controls.Add(this.processBox);
		this.Controls.Add(this.framesPerSecondNumeric);
		this.Controls.Add(this.Label9);
		this.Controls.Add(this.startButton);
		this.Controls.Add(this.previewBox);
		this.Controls.Add(this.previewLabel);
		this.Controls.Add(this.processLabel);
		this.Controls.Add(this.Label7);
		this.Controls.Add(this.framesGroupBox);
		this.Controls.Add(this.folderLabel);
		this.Controls.Add(this.outputGroupBox);
		this.Controls.Add(this.Label6);
		this.Controls.Add(this.flashHtmlButton);
		this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Name = "RenderForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Render Dialog";
		this.Load += new System.EventHandler(this.RenderForm_Load_1);
		this.outputGroupBox.ResumeLayout(false);
		this.framesGroupBox.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
		this.ResumeLayout(false);
	}

	private void RenderForm_Load(object sender, EventArgs e){
		RefreshResolutions();
		resolutionComboBox.SelectedIndex = 0;
		
		// A null result means the Flash functionality is unavailable.
		IRenderFlashKey rk =  (IRenderFlashKey)m_keyManager.RunKey(null,KeyManager.FUNCTIONALITY.RENDER_FLASH);
		switch(m_stickmanRenderInfo.OutputFormat){
			case RENDER_TYPE.RENDER_AVI:
				formatComboBox.SelectedIndex = 0;
				break;
			case RENDER_TYPE.RENDER_SWF:
				formatComboBox.SelectedIndex = 1;
				break;
		}

		if(rk==null){
			// The selection moves to Avi before item 1 is removed, so it never points at the
			// removed Swf entry.
			formatComboBox.SelectedIndex = 0;
			formatComboBox.Items.RemoveAt(1);
		}
		
		RefreshCameras();
		cameraComboBox.SelectedIndex = 0;
		startFrameTextBox.Text = m_startFrame.ToString();
		endFrameTextBox.Text   = m_endFrame.ToString();
		
		// NumericUpDown throws ArgumentOutOfRangeException if this value lies outside the
		// control's Minimum and Maximum, which are left at their defaults here.
		framesPerSecondNumeric.Value = m_stickmanRenderInfo.FramesPerSecond;
		
		bool foundPreset = false;
		//Locate the preset if exist
		foreach(ResolutionListItem resolutionListItem in resolutionComboBox.Items){
			if(resolutionListItem.Width == m_stickmanRenderInfo.RenderWidth &&
				resolutionListItem.Height == m_stickmanRenderInfo.RenderHeight){
				resolutionPresetRadioButton.Checked = true;
				resolutionComboBox.SelectedItem = resolutionListItem;
				foundPreset = true;
				break;
			}
		}
		if(!foundPreset){
			resolutionCustomRadioButton.Checked = true;
			resolutionWidthTextBox.Text  = m_stickmanRenderInfo.RenderWidth.ToString();
			resolutionHeightTextBox.Text = m_stickmanRenderInfo.RenderHeight.ToString();
		}
		
		folderLabel.Text = m_outputFolder;
		// This runs after the list is filled, so a remembered camera overrides the default design
		// entry.
		if(m_selectedCamera!=null) cameraComboBox.SelectedItem = m_selectedCamera;
	}
	
	/// <summary>
	/// Only the preset button is subscribed. Checking either radio button changes this one's
	/// Checked state, so the handler runs for both and enables only the inputs for the active mode.
	/// </summary>
	private void resolutionPresetRadioButton_CheckedChanged(object sender, System.EventArgs e){
		resolutionComboBox.Enabled = resolutionPresetRadioButton.Checked;
		resolutionWidthTextBox.Enabled = resolutionCustomRadioButton.Checked;
		resolutionHeightTextBox.Enabled = resolutionCustomRadioButton.Checked;
	}
	
	/// <summary>
	/// Preset mode is always valid. In custom mode, each box must parse to a number from 1 to 3000.
	/// A parse failure and an out-of-range value both land in the same catch and show the same
	/// range message, such as for "0", "abc" or "3001".
	/// </summary>
	private bool ValidateFormat(){
		
		bool valid = true;
		
		// Old errors are cleared first, so a field that was corrected loses its marker.
		errorProvider.SetError(resolutionWidthTextBox,null);
		errorProvider.SetError(resolutionHeightTextBox,null);
		if(resolutionCustomRadioButton.Checked){
			try{
				int width  = int.Parse(resolutionWidthTextBox.Text);
				if(width<=0 || width>3000) 
					throw new Exception(Language.Rendering.INVALID_WIDTH);
			}catch{
				valid = false;
				errorProvider.SetError(resolutionWidthTextBox,Language.Rendering.VALID_RANGE);
			}

			try{
				int height  = int.Parse(resolutionHeightTextBox.Text);
				if(height<=0 || height>3000) 
					throw new Exception(Language.Rendering.INVALID_HEIGHT);
			}catch{
				valid = false;
				errorProvider.SetError(resolutionHeightTextBox,Language.Rendering.VALID_RANGE);
			}
		}
		return valid;
	}
	
	private bool ValidateCamera(){
		
		bool valid = true;
		
		errorProvider.SetError(startFrameTextBox,null);
		errorProvider.SetError(endFrameTextBox,null);
		try{
			int startFrame = int.Parse(startFrameTextBox.Text);
		}catch{
			errorProvider.SetError(startFrameTextBox,Language.Rendering.VALID_RANGE_END_FRAME);
			valid = false;
		}
		
		try{
			int endFrame   = int.Parse(endFrameTextBox.Text);
		}catch{
			errorProvider.SetError(endFrameTextBox,Language.Rendering.TYPE_END_FRAME);
			valid = false;
		}
		// This check runs only when both numbers parse; a parse failure is swallowed here because
		// it was already reported above. For example, start 10 and end 5 marks the end box, while
		// start 5 and end 5 passes.
		try{
			int startFrame = int.Parse(startFrameTextBox.Text);
			int endFrame   = int.Parse(endFrameTextBox.Text);
			if(endFrame<startFrame){
				errorProvider.SetError(endFrameTextBox,Language.Rendering.END_FRAME_MUST_BE_GREATER);
				valid = false;
			}
		}catch{}
		
		return valid;
	}

	/// <summary>
	/// Writes the chosen size and format back into the shared StickmanRenderInfo only when the
	/// format inputs are valid. An unknown format string leaves OutputFormat unchanged.
	/// </summary>
	private void setDefaultFormatButton_Click(object sender, System.EventArgs e){
		if(ValidateFormat()){
			if(resolutionCustomRadioButton.Checked){
				m_stickmanRenderInfo.RenderWidth  = int.Parse(resolutionWidthTextBox.Text);
				m_stickmanRenderInfo.RenderHeight = int.Parse(resolutionHeightTextBox.Text);
			}else{
				ResolutionListItem resolutionListItem = (ResolutionListItem)resolutionComboBox.SelectedItem;
				m_stickmanRenderInfo.RenderWidth  = resolutionListItem.Width;
				m_stickmanRenderInfo.RenderHeight = resolutionListItem.Height;
			}
			switch((string)formatComboBox.SelectedItem){
				case "Avi":
					m_stickmanRenderInfo.OutputFormat = RENDER_TYPE.RENDER_AVI;
					break;
				case "Swf (Flash)":
					m_stickmanRenderInfo.OutputFormat = RENDER_TYPE.RENDER_SWF;
					break;
			}
		}
	}
	
	/// <summary>
	/// A null camera means the design view. A name with no manager in the document also falls back
	/// to the design camera. Otherwise the matrix comes from the named camera at the given time.
	/// </summary>
	public System.Drawing.Drawing2D.Matrix RenderingCamera(string camera,float time){
		if(camera==null){
			return m_designCamera.Matrix;
		}else{
			CameraFrameManager cameraFrameManager = (CameraFrameManager)m_stickmanDocument.CameraFrameManagers[camera];
			if(cameraFrameManager == null){
				return m_designCamera.Matrix;
			}else{
				return cameraFrameManager.CameraAt(time).Matrix;
			}
		}
	}

	/// <summary>
	/// Runs on the UI thread before the CultureThread starts: it reads the combo boxes and text boxes
	/// into fields and toggles the buttons; startButton_Click validates first, so every int.Parse
	/// here sees text that already parsed.
	/// </summary>
	private void PrepareRender(){
		string formatString = (string)formatComboBox.SelectedItem;
		RENDER_TYPE format = RENDER_TYPE.RENDER_AVI;
		// Avi is the fallback, so a format string that matches neither case still renders as AVI.
		switch(formatString){
			case "Avi":
				format = RENDER_TYPE.RENDER_AVI;
				break;
			case "Swf (Flash)":
				format = RENDER_TYPE.RENDER_SWF;
				break;
		}
		
		int startFrame   = int.Parse(startFrameTextBox.Text);
		int endFrame     = int.Parse(endFrameTextBox.Text);
		int width;
		int height;
		if(resolutionCustomRadioButton.Checked){
		    width  = int.Parse(resolutionWidthTextBox.Text);
			height = int.Parse(resolutionHeightTextBox.Text);
		}else{
			ResolutionListItem resolutionListItem = (ResolutionListItem)resolutionComboBox.SelectedItem;
		    width  = resolutionListItem.Width;
			height = resolutionListItem.Height;
		}
		// The cast drops any fractional part; with the control's default zero decimal places, the
		// value is already whole.
		int framesPerSecond = (int)framesPerSecondNumeric.Value;
		string outputFolder = folderLabel.Text;
		string camera = (string)cameraComboBox.SelectedItem;
		// The design entry's text is compared by string value against the selection, and a match
		// turns into null for RenderingCamera.
		if(camera==(string)cameraComboBox.Items[0]) camera = null;
		m_renderFormat          = format;
		m_renderStartFrame      = startFrame;
		m_renderEndFrame        = endFrame;
		m_renderWidth           = width;
		m_renderHeight          = height;
		m_renderFramesPerSecond = framesPerSecond;
		m_renderOutputFolder    = outputFolder;
		m_renderCamera          = camera;
		
		// Start stays disabled until RestoreRenderButtons runs, so a second render cannot be
		// started while one is running.
		startButton.Enabled       = false;
		cancelRenderButton.Enabled = true;
	}

	/// <summary>
	/// Runs on the CultureThread. Render blocks until it returns, and then Invoke moves the button
	/// reset onto the UI thread, which owns the controls.
	/// </summary>
	private void RenderThread(){
		RenderAction.Render(this,this,m_renderStartFrame,m_renderEndFrame,m_renderFormat,m_renderWidth,m_renderHeight,m_renderFramesPerSecond,m_renderOutputFolder,m_renderCamera);
		this.Invoke(new MethodInvoker(RestoreRenderButtons));
	}

	private void RestoreRenderButtons(){
		startButton.Enabled       = true;
		cancelRenderButton.Enabled = false;
	}
	
	private void startButton_Click(object sender, System.EventArgs e){

		// Both validators must run before the thread starts because PrepareRender parses the same
		// fields without any error handling.
		if(!this.ValidateFormat() || !this.ValidateCamera()) return;
		
		PrepareRender();
		CultureThread cultureThread = new CultureThread(new ThreadStart(RenderThread));
		// The thread is started before its reference is kept in m_renderThread.
		cultureThread.Start();
		m_renderThread = cultureThread;
	}

	private void processBox_Paint(object sender, PaintEventArgs e){
		e.Graphics.Clear(processBox.BackColor);
		// Dividing by 100.0f avoids integer division, which would give 0 for anything below 100%.
		// For example, a 152-pixel box at 50% fills 76 pixels.
		e.Graphics.FillRectangle(Brushes.DarkBlue,0,0,processBox.Width*(m_percentDone/100.0f),processBox.Height);
	}

	private void previewBox_Paint(object sender, PaintEventArgs e){
		if(m_previewBuffer!=null){
			e.Graphics.Clear(Color.Black);
			// The buffer is centred and drawn at its own size, not scaled. A 400x300 buffer in a
			// 504x216 box gets x=52 and y=-42, so its top and bottom are clipped. When there is no
			// buffer, the box keeps its black BackColor.
			float x = (previewBox.Width/2.0f)-(m_previewBuffer.Width/2.0f);
			float y = (previewBox.Height/2.0f)-(m_previewBuffer.Height/2.0f);
			e.Graphics.DrawImage(m_previewBuffer,x,y);
		}
	}

	private void cancelRenderButton_Click(object sender, EventArgs e){
		m_continueRender = false;
	}
	
	private void flashHtmlButton_Click(object sender, EventArgs e){
		string fileName = "test.swf";
		// Only the file name is passed on, so "out\anim.swf" becomes "anim.swf". Before any
		// render, the file name "test.swf" is used.
		if(m_lastRenderedFile!=null) fileName = Path.GetFileName(m_lastRenderedFile);
		FlashHtmlForm flashHtmlForm = new FlashHtmlForm();
		flashHtmlForm.File             = fileName;
		flashHtmlForm.ResolutionWidth  = m_lastRenderedResolutionWidth;
		flashHtmlForm.ResolutionHeight = m_lastRenderedResolutionHeight;
		flashHtmlForm.ShowDialog();
	}

	//Interface Language
	private void RenderForm_Load_1(object sender, System.EventArgs e){
		this.Text                       = Language.Rendering.RENDER_DIALOG;
		Label9.Text                     = Language.Rendering.FRAMES_PER_SECOND;                                 //Frames per Second
		outputGroupBox.Text             = Language.Rendering.FORMAT;                                            //Format
		Label3.Text                     = Language.Rendering.TYPE;                                              //Type
		resolutionPresetRadioButton.Text= Language.Rendering.PRESET;                                            //Preset
		resolutionCustomRadioButton.Text= Language.Rendering.CUSTOM;                                            //Custom
		setDefaultFormatButton.Text     = Language.Rendering.SET_DEFAULT;                                       //Set as Default
		framesGroupBox.Text             = Language.Rendering.FRAMES;                                            //Frames
		Label1.Text                     = Language.Rendering.CAMERA;                                            //Camera
		Label4.Text                     = Language.Rendering.START_FRAME;                                       //Start Frame
		Label5.Text                     = Language.Rendering.END_FRAME;                                         //End Frame
		saveCameraButton.Text           = Language.Rendering.SAVE_CAMERA;                                       //Save Camera
		Label6.Text                     = Language.Rendering.FOLDER;                                            //Folder
		Label7.Text                     = Language.Common.PROCESS;                                              //Process
		startButton.Text                = Language.Common.START               +"...";                           //Start
		cancelRenderButton.Text          = Language.Common.CANCEL;                                              //Cancel
		previewLabel.Text               = Language.Common.PREVIEW;                                              //PREVIEW
		flashHtmlButton.Text            = Language.Rendering.FLASH_HTML_CODE;                                   //HTML CODE
		openButton.Text                 = Language.Menu.OPEN+"...";                                             //Open
	}

	/// <summary>
	/// Open is enabled only once a rendered file path has been recorded.
	/// </summary>
	public void RefreshOpenButton(){
		openButton.Enabled = m_lastRenderedFile!=null;
	}
	
	private void openButton_Click(object sender, EventArgs e){
		if(m_lastRenderedFile!=null){
			try{
				// Process.Start opens the file with the application associated with it; a failure,
				// for example a missing file, is shown in an error box instead of propagating.
				System.Diagnostics.Process.Start(m_lastRenderedFile);
			}catch(Exception exc){
				MessageBox.Show(this,exc.Message,Language.Common.ERROR,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
	}

}
}
