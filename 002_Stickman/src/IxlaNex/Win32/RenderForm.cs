/*
 * A Windows Forms dialog that collects render settings and runs the render on a background thread
 * through RenderAction.Render, passing the form in as both progress and preview target. Callers
 * must set StickmanDocument, StickmanRenderInfo, the frame range and OutputFolder before the form
 * loads, because the Load handler reads them straight away. Start validates the fields and then
 * launches a CultureThread. That thread uses Invoke to copy control values into the m_render*
 * fields on the UI thread, renders, and uses Invoke again to restore the buttons. Cancel clears
 * the flag exposed as ContinueRender, the paint handlers draw PercentDone and PreviewBuffer, and
 * closing is refused while ProcessRenderingStarted/Complete report a render in progress.
 */
#region using

using IxlaNex;
using IxlaNex.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace IxlaNex.Win32
{
  public class RenderForm : System.Windows.Forms.Form, IxlaNex.IRenderActionForm
  {
    #region Properties
    #region Private Fields
    private StickmanDocument m_stickmanDocument;
    private int m_startFrame;
    private int m_endFrame;
    private StickmanRenderInfo m_stickmanRenderInfo;
    private string m_outputFolder;
    private CultureThread m_renderThread;
    /// <summary>
    /// Matrix source used by RenderingCamera when no named camera is chosen, that is, when the
    /// "(Design)" entry is selected.
    /// </summary>
    private MatrixElement m_designCamera = null;
    /// <summary>
    /// Drawn centred by previewBox_Paint; while it is null the paint handler draws nothing.
    /// </summary>
    private Bitmap m_previewBuffer = null;
    /// <summary>
    /// Full path of the last output; it drives RefreshOpenButton and openButton_Click, and
    /// flashHtmlButton_Click uses only its file name.
    /// </summary>
    private string m_lastRenderedFile = null;
    private RENDER_TYPE m_lastRenderedFormat;
    private int m_lastRenderedResolutionWidth;
    private int m_lastRenderedResolutionHeight;
    /// <summary>
    /// Cleared by the Cancel button; other code reads and writes it through the ContinueRender
    /// property.
    /// </summary>
    private bool m_continueRender;
    private bool m_useAntigrain;
    private string m_selectedCamera = null;
    /// <summary>
    /// Expected range 0 to 100; processBox_Paint scales the progress bar by this value divided by
    /// 100.
    /// </summary>
    private int m_percentDone = 0;
    #endregion
    #region IRenderActionForm Members
    /// <summary>
    /// Sets the flag that RenderForm_Closing checks, so the dialog cannot be closed while a render
    /// is in progress.
    /// </summary>
    public void ProcessRenderingStarted()
    {
      m_isRendering = true;
    }

    /// <summary>
    /// Clears the closing guard once the render has finished.
    /// </summary>
    public void ProcessRenderingComplete()
    {
      m_isRendering = false;
    }

    public string SelectedCamera
    {
      get { return m_selectedCamera; }
      set { m_selectedCamera = value; }
    }
    public bool UseAntigrain
    {
      get { return m_useAntigrain; }
      set { m_useAntigrain = value; }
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
      set { m_lastRenderedFile = value; }
    }
    public Control ProcessBox
    {
      get { return processBox; }
    }
    public Label ProcessLabel
    {
      get { return processLabel; }
    }
    public int PercentDone //0 to 100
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
    public IxlaNex.StickmanDocument StickmanDocument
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
    public IxlaNex.StickmanRenderInfo StickmanRenderInfo
    {
      get { return m_stickmanRenderInfo; }
      set
      {
        // Setting the render info also seeds the last-rendered resolution, so the Flash HTML
        // dialog has a size before any render has run. A null value leaves the previous sizes in
        // place.
        m_stickmanRenderInfo = value;
        if (m_stickmanRenderInfo != null)
        {
          m_lastRenderedResolutionWidth = m_stickmanRenderInfo.RenderWidth;
          m_lastRenderedResolutionHeight = m_stickmanRenderInfo.RenderHeight;
        }
      }
    }
    public string OutputFolder
    {
      get { return m_outputFolder; }
      set { m_outputFolder = value; }
    }
    private int m_renderBoxWidth = 0;
    public int RenderBoxWidth
    {
      get { return m_renderBoxWidth; }
      set { m_renderBoxWidth = value; }
    }
    private int m_renderBoxHeight = 0;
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
    private IxlaNex.IClip m_clip = null;
    public IClip Clip
    {
      get { return m_clip; }
      set { m_clip = value; }
    }
    #endregion
    #endregion
    #region Constructor
    /// <summary>
    /// Event wiring must come after InitializeComponent because the controls exist only from then
    /// on. The open button, the format check boxes and Closing are wired inside InitializeComponent
    /// instead, so adding them here too would make their handlers run twice.
    /// </summary>
    public RenderForm()
    {
      InitializeComponent();
      this.Load += new System.EventHandler(this.RenderForm_Load);
      this.cancelRenderButton.Click += new System.EventHandler(this.cancelRenderButton_Click);
      this.flashHtmlButton.Click += new System.EventHandler(this.flashHtmlButton_Click);
      this.previewBox.Paint += new System.Windows.Forms.PaintEventHandler(this.previewBox_Paint);
      this.processBox.Paint += new System.Windows.Forms.PaintEventHandler(this.processBox_Paint);
      this.resolutionPresetRadioButton.CheckedChanged += new System.EventHandler(this.resolutionPresetRadioButton_CheckedChanged);
      this.setDefaultFormatButton.Click += new System.EventHandler(this.setDefaultFormatButton_Click);
      this.startButton.Click += new System.EventHandler(this.startButton_Click);
    }
    #endregion
    #region ResolutionListItem
    /// <summary>
    /// Preset entry for resolutionComboBox; the combo box shows the text from ToString, and the
    /// Load and render code read Width and Height from the selected entry.
    /// </summary>
    public class ResolutionListItem
    {
      #region Properties
      #region Private Fields
      private string m_description;
      private int m_width;
      private int m_height;
      #endregion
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
      #endregion
      #region Public Methods
      public override string ToString()
      {
        // For example, Description "HD 720" with 1280 and 720 is shown as "HD 720: 1280x720".
        return m_description + ": " + m_width + "x" + m_height;
      }
      public ResolutionListItem(string description, int width, int height)
      {
        m_description = description;
        m_width = width;
        m_height = height;
      }
      #endregion
    }
    #endregion
    #region GetResolutions
    /// <summary>
    /// Adds the thirteen presets only when the combo box is empty, so repeated calls do not
    /// duplicate them. The list order matters because Load selects the first entry whose size
    /// matches.
    /// </summary>
    public void RefreshResolutions()
    {
      if (this.resolutionComboBox.Items.Count == 0)
      {
        ResolutionListItem previewResolution = new ResolutionListItem(IxlaNex.Language.Common.PREVIEW, 400, 300);
        ResolutionListItem multimediaResolution = new ResolutionListItem(IxlaNex.Language.Rendering.MULTIMEDIA, 320, 240);
        ResolutionListItem ntscDvResolution = new ResolutionListItem("NTSC DV", 720, 480);
        // Same pixel size as the plain NTSC DV entry above, so a 720x480 render info always
        // matches the earlier "NTSC DV" entry in Load.
        ResolutionListItem ntscDvWsResolution = new ResolutionListItem("NTSC DV " + IxlaNex.Language.Rendering.WIDESCREEN, 720, 480);
        ResolutionListItem ntscResolution = new ResolutionListItem("NTSC " + IxlaNex.Language.Rendering.STANDARD, 720, 486);
        ResolutionListItem ntscSqResolution = new ResolutionListItem("NTSC " + IxlaNex.Language.Rendering.SQUARE, 640, 480);
        ResolutionListItem ntscCrResolution = new ResolutionListItem("NTSC " + IxlaNex.Language.Rendering.CROPPED, 704, 480);
        ResolutionListItem palDvResolution = new ResolutionListItem("PAL DV", 720, 576);
        ResolutionListItem palSqResolution = new ResolutionListItem("PAL " + IxlaNex.Language.Rendering.SQUARE, 768, 576);
        ResolutionListItem ntscVideoCdResolution = new ResolutionListItem("NTSC Video CD", 352, 240);
        ResolutionListItem palVideoCdResolution = new ResolutionListItem("PAL Video CD", 352, 288);
        ResolutionListItem hd720Resolution = new ResolutionListItem("HD 720", 1280, 720);
        ResolutionListItem hd1080Resolution = new ResolutionListItem("HD 1080", 1920, 1080);

        this.resolutionComboBox.Items.Add(previewResolution);
        this.resolutionComboBox.Items.Add(multimediaResolution);
        this.resolutionComboBox.Items.Add(ntscDvResolution);
        this.resolutionComboBox.Items.Add(ntscDvWsResolution);
        this.resolutionComboBox.Items.Add(ntscResolution);
        this.resolutionComboBox.Items.Add(ntscSqResolution);
        this.resolutionComboBox.Items.Add(ntscCrResolution);
        this.resolutionComboBox.Items.Add(palDvResolution);
        this.resolutionComboBox.Items.Add(palSqResolution);
        this.resolutionComboBox.Items.Add(ntscVideoCdResolution);
        this.resolutionComboBox.Items.Add(palVideoCdResolution);
        this.resolutionComboBox.Items.Add(hd720Resolution);
        this.resolutionComboBox.Items.Add(hd1080Resolution);
      }
    }
    #endregion
    #region GetCameraes
    /// <summary>
    /// Item 0 is always the localized design-camera placeholder, followed by the document's camera
    /// names. Items are appended without clearing, and ReadRenderSettings turns a selection of item
    /// 0 into a null camera.
    /// </summary>
    public void RefreshCameras()
    {
      this.cameraComboBox.Items.Add("(" + IxlaNex.Language.Rendering.DESIGN + ")");

      // Needs StickmanDocument to be set before this runs; Load calls it.
      string[] cameraes = m_stickmanDocument.GetCameraes();

      foreach (string camera in cameraes)
      {
        this.cameraComboBox.Items.Add(camera);
      }
    }
    #endregion
    #region Load
    /// <summary>
    /// First localizes every caption, then fills the controls from StickmanRenderInfo, the frame
    /// range, the output folder, the selected camera and the document's AnimationInfo.
    /// StickmanRenderInfo and StickmanDocument must be non-null by now.
    /// </summary>
    private void RenderForm_Load(object sender, System.EventArgs e)
    {
      this.Text = IxlaNex.Language.Rendering.RENDER_DIALOG;
      Label9.Text = IxlaNex.Language.Rendering.FRAMES_PER_SECOND;
      outputGroupBox.Text = IxlaNex.Language.Rendering.FORMAT;
      Label3.Text = IxlaNex.Language.Rendering.TYPE;
      resolutionPresetRadioButton.Text = IxlaNex.Language.Rendering.PRESET;
      resolutionCustomRadioButton.Text = IxlaNex.Language.Rendering.CUSTOM;
      setDefaultFormatButton.Text = IxlaNex.Language.Rendering.SET_DEFAULT;
      framesGroupBox.Text = IxlaNex.Language.Rendering.FRAMES;
      Label1.Text = IxlaNex.Language.Rendering.CAMERA;
      Label4.Text = IxlaNex.Language.Rendering.START_FRAME;
      Label5.Text = IxlaNex.Language.Rendering.END_FRAME;
      saveCameraButton.Text = IxlaNex.Language.Rendering.SAVE_CAMERA;
      Label6.Text = IxlaNex.Language.Rendering.FOLDER;
      Label7.Text = IxlaNex.Language.Common.PROCESS;
      startButton.Text = IxlaNex.Language.Common.START + "...";
      cancelRenderButton.Text = IxlaNex.Language.Common.CANCEL;
      previewLabel.Text = IxlaNex.Language.Common.PREVIEW;
      flashHtmlButton.Text = IxlaNex.Language.Rendering.FLASH_HTML_CODE;
      openButton.Text = IxlaNex.Language.Menu.OPEN + "...";

      RefreshResolutions();
      // Selects the first preset even when a custom size ends up being used, so the preset combo
      // box always has a valid selection for setDefaultFormatButton_Click and ReadRenderSettings.
      resolutionComboBox.SelectedIndex = 0;
      IRenderFlashKey renderFlashKey = new RenderFlashKey((IxlaNex.IStickman)null);
      // Index order follows the formatComboBox items added in InitializeComponent: Video, Vector,
      // Single Frames. Any other format leaves the index unchanged.
      switch (m_stickmanRenderInfo.OutputFormat)
      {
        case RENDER_TYPE.AVI:
          formatComboBox.SelectedIndex = 0;
          break;
        case RENDER_TYPE.SWF:
          formatComboBox.SelectedIndex = 1;
          break;
        case RENDER_TYPE.SINGLE_FRAMES:
          formatComboBox.SelectedIndex = 2;
          break;
      }
      if (renderFlashKey == null)
      {
        formatComboBox.SelectedIndex = 0;
        formatComboBox.Items.RemoveAt(1);
      }
      RefreshCameras();
      cameraComboBox.SelectedIndex = 0;
      startFrameTextBox.Text = m_startFrame.ToString();
      endFrameTextBox.Text = m_endFrame.ToString();
      framesPerSecondNumeric.Value = (decimal)m_stickmanRenderInfo.FramesPerSecond;

      bool foundResolution = false;

      // Looks for a preset whose width and height both match. For example, 1920x1080 selects "HD
      // 1080", while 800x600 matches nothing and falls through to the custom fields.
      foreach (ResolutionListItem resolution in resolutionComboBox.Items)
      {
        if (resolution.Width == m_stickmanRenderInfo.RenderWidth && resolution.Height == m_stickmanRenderInfo.RenderHeight)
        {
          resolutionPresetRadioButton.Checked = true;
          resolutionComboBox.SelectedItem = resolution;
          foundResolution = true;
          break;
        }
      }
      if (!foundResolution)
      {
        // Checking Custom unchecks Preset in the same group box, which raises
        // resolutionPresetRadioButton_CheckedChanged and enables the width and height boxes.
        resolutionCustomRadioButton.Checked = true;
        resolutionWidthTextBox.Text = m_stickmanRenderInfo.RenderWidth.ToString();
        resolutionHeightTextBox.Text = m_stickmanRenderInfo.RenderHeight.ToString();
      }
      folderLabel.Text = m_outputFolder;

      if (m_selectedCamera != null)
      {
        cameraComboBox.SelectedItem = m_selectedCamera;
      }
      // Setting Checked raises the matching CheckedChanged handlers only when the value changes,
      // and they write back the value just read, so the document ends up unchanged.
      IxlaNex.AnimationInfo ai = m_stickmanDocument.AnimationInfo;
      mp4.Checked = ai.MP4;
      mov.Checked = ai.MOV;
      mpeg.Checked = ai.MPEG;
      flv.Checked = ai.FLV;
      asf.Checked = ai.ASF;
      m4v.Checked = ai.M4V;
      vcd.Checked = ai.VCD;
      vob.Checked = ai.VOB;
      swf.Checked = ai.SWF;
      StickmanLayout.Colors.SetImportantButton(startButton);
    }
    #endregion
    #region resolutionPresetRadioButton_CheckedChanged
    /// <summary>
    /// Only the Preset button is wired to this handler. Because both buttons share a group box, any
    /// switch changes Preset's Checked state, so this one handler covers both directions.
    /// </summary>
    private void resolutionPresetRadioButton_CheckedChanged(object sender, System.EventArgs e)
    {
      resolutionComboBox.Enabled = resolutionPresetRadioButton.Checked;
      resolutionWidthTextBox.Enabled = resolutionCustomRadioButton.Checked;
      resolutionHeightTextBox.Enabled = resolutionCustomRadioButton.Checked;
    }
    #endregion
    #region Validate
    /// <summary>
    /// In Preset mode nothing is checked and the result is true. In Custom mode each box must parse
    /// to 1..3000. "0", "3001", "abc" or an overflowing number all land in the catch and mark that
    /// box. Errors are cleared first so stale marks from an earlier attempt disappear.
    /// </summary>
    private bool ValidateFormat()
    {
      bool valid = true;

      errorProvider.SetError(resolutionWidthTextBox, null);
      errorProvider.SetError(resolutionHeightTextBox, null);
      if (resolutionCustomRadioButton.Checked)
      {
        try
        {
          int width = int.Parse(resolutionWidthTextBox.Text);

          if (width <= 0 || width > 3000)
          {
            throw new Exception(IxlaNex.Language.Rendering.INVALID_WIDTH);
          }
        }
        catch
        {
          valid = false;
          errorProvider.SetError(resolutionWidthTextBox, IxlaNex.Language.Rendering.VALID_RANGE);
        }
        try
        {
          int height = int.Parse(resolutionHeightTextBox.Text);

          if (height <= 0 || height > 3000)
          {
            throw new Exception(IxlaNex.Language.Rendering.INVALID_HEIGHT);
          }
        }
        catch
        {
          valid = false;
          errorProvider.SetError(resolutionHeightTextBox, IxlaNex.Language.Rendering.VALID_RANGE);
        }
      }
      return valid;
    }
    /// <summary>
    /// Both frame boxes must parse as integers, and end must not be less than start. For example,
    /// start 10 and end 5 marks the end box, while equal values pass. No lower or upper bound is
    /// applied, so negative frames are accepted here.
    /// </summary>
    private bool ValidateCamera()
    {
      bool valid = true;

      errorProvider.SetError(startFrameTextBox, null);
      errorProvider.SetError(endFrameTextBox, null);

      try
      {
        int startFrame = int.Parse(startFrameTextBox.Text);
      }
      catch
      {
        errorProvider.SetError(startFrameTextBox, IxlaNex.Language.Rendering.VALID_RANGE_END_FRAME);
        valid = false;
      }
      try
      {
        int endFrame = int.Parse(endFrameTextBox.Text);
      }
      catch
      {
        errorProvider.SetError(endFrameTextBox, IxlaNex.Language.Rendering.TYPE_END_FRAME);
        valid = false;
      }
      // Runs the order check only when both boxes parse. A parse failure here was already reported
      // above, so the empty catch just skips the comparison.
      try
      {
        int startFrame = int.Parse(startFrameTextBox.Text);
        int endFrame = int.Parse(endFrameTextBox.Text);

        if (endFrame < startFrame)
        {
          errorProvider.SetError(endFrameTextBox, IxlaNex.Language.Rendering.END_FRAME_MUST_BE_GREATER);
          valid = false;
        }
      }
      catch
      {
      }
      return valid;
    }
    #endregion
    #region setDefaultFormatButton_Click
    /// <summary>
    /// Writes the chosen size and format into the shared StickmanRenderInfo object as the stored
    /// default. It does not affect a render already running, which uses its own snapshot.
    /// </summary>
    private void setDefaultFormatButton_Click(object sender, System.EventArgs e)
    {
      if (!ValidateFormat()) return;

      if (resolutionCustomRadioButton.Checked)
      {
        m_stickmanRenderInfo.RenderWidth = int.Parse(resolutionWidthTextBox.Text);
        m_stickmanRenderInfo.RenderHeight = int.Parse(resolutionHeightTextBox.Text);
      }
      else
      {
        ResolutionListItem resolutionListItem = (ResolutionListItem)resolutionComboBox.SelectedItem;
        m_stickmanRenderInfo.RenderWidth = resolutionListItem.Width;
        m_stickmanRenderInfo.RenderHeight = resolutionListItem.Height;
      }
      // The cases compare against the literal item texts from InitializeComponent. Renaming or
      // translating those items would make no case match, leaving OutputFormat unchanged.
      switch ((string)formatComboBox.SelectedItem)
      {
        case "Video":
          m_stickmanRenderInfo.OutputFormat = RENDER_TYPE.AVI;
          break;
        case "Vector":
          m_stickmanRenderInfo.OutputFormat = RENDER_TYPE.SWF;
          break;
        case "Single Frames":
          m_stickmanRenderInfo.OutputFormat = RENDER_TYPE.SINGLE_FRAMES;
          break;
      }
    }
    #endregion
    #region RenderingCamera
    /// <summary>
    /// A null name returns the design camera's matrix, so DesignCamera must be set in that case.
    /// Otherwise the camera frame manager for that name is fetched from the document and asked for
    /// the camera at the given time.
    /// </summary>
    public Matrix RenderingCamera(string camera, float time)
    {
      if (camera == null) return m_designCamera.Matrix;
      else
      {
        CameraFrameManager fm = (CameraFrameManager)m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);

        return fm.CameraAt(time).Matrix;
      }
    }
    #endregion
    #region RenderThread
    /// <summary>
    /// Snapshot of the settings written by ReadRenderSettings on the UI thread and read by
    /// RenderThread once Invoke has returned, so the worker never touches controls directly.
    /// </summary>
    private RENDER_TYPE m_renderType;
    private int m_renderStartFrame;
    private int m_renderEndFrame;
    private int m_renderWidth;
    private int m_renderHeight;
    private int m_renderFramesPerSecond;
    private string m_renderOutputFolder;
    private string m_renderCamera;
    private bool m_renderCompress;
    private void RenderThread()
    {
      // Control reads and button changes run on the UI thread; only the render runs here.
      Invoke(new MethodInvoker(ReadRenderSettings));
      // Invoke is synchronous, so every m_render* field is filled before Render starts. This call
      // blocks the worker until rendering ends.
      RenderAction.Render(this, this, m_renderStartFrame, m_renderEndFrame, m_renderType, m_renderWidth, m_renderHeight, m_renderFramesPerSecond, m_renderOutputFolder, m_renderCamera, m_renderCompress);
      Invoke(new MethodInvoker(RestoreRenderButtons));
    }
    /// <summary>
    /// Runs through Invoke after Render returns; it undoes the button states set in
    /// ReadRenderSettings.
    /// </summary>
    private void RestoreRenderButtons()
    {
      startButton.Enabled = true;
      cancelRenderButton.Enabled = false;
    }
    /// <summary>
    /// Must run on the UI thread because it reads controls. The int.Parse calls rely on
    /// startButton_Click having validated the same boxes just before. It also disables Start, so a
    /// second render thread cannot be launched until RestoreRenderButtons runs.
    /// </summary>
    private void ReadRenderSettings()
    {
      string format = (string)formatComboBox.SelectedItem;
      RENDER_TYPE renderType = RENDER_TYPE.AVI;

      // With no match, including a null selection, renderType keeps its AVI default.
      switch (format)
      {
        case "Video":
          renderType = RENDER_TYPE.AVI;
          break;
        case "Vector":
          renderType = RENDER_TYPE.SWF;
          break;
        case "Single Frames":
          renderType = RENDER_TYPE.SINGLE_FRAMES;
          break;
      }
      int startFrame = int.Parse(startFrameTextBox.Text);
      int endFrame = int.Parse(endFrameTextBox.Text);
      int resolutionWidth;
      int resolutionHeight;

      if (resolutionCustomRadioButton.Checked)
      {
        resolutionWidth = int.Parse(resolutionWidthTextBox.Text);
        resolutionHeight = int.Parse(resolutionHeightTextBox.Text);
      }
      else
      {
        ResolutionListItem resolutionListItem = (ResolutionListItem)resolutionComboBox.SelectedItem;

        resolutionWidth = resolutionListItem.Width;
        resolutionHeight = resolutionListItem.Height;
      }
      int framesPerSecond = (int)framesPerSecondNumeric.Value;
      string outputFolder = folderLabel.Text;
      // SelectedItem is already a string, because RefreshCameras adds only strings.
      string camera = (string)cameraComboBox.SelectedItem;

      // Selecting the placeholder in item 0 becomes null, which RenderingCamera reads as the
      // design camera.
      if (camera == (string)cameraComboBox.Items[0]) camera = null;
      startButton.Enabled = false;
      cancelRenderButton.Enabled = true;
      bool compress = (bool)compressCheckBox.Checked;
      m_renderType = renderType;
      m_renderStartFrame = startFrame;
      m_renderEndFrame = endFrame;
      m_renderWidth = resolutionWidth;
      m_renderHeight = resolutionHeight;
      m_renderFramesPerSecond = framesPerSecond;
      m_renderOutputFolder = outputFolder;
      m_renderCamera = camera;
      m_renderCompress = compress;
    }
    #endregion
    #region startButton_Click
    /// <summary>
    /// Both validators must pass before a thread is created. The thread is started but not joined,
    /// so this handler returns at once and the UI stays responsive.
    /// </summary>
    private void startButton_Click(object sender, System.EventArgs e)
    {
      if (!ValidateFormat()) return;
      if (!ValidateCamera()) return;
      m_renderThread = new CultureThread(new ThreadStart(RenderThread));
      m_renderThread.Start();
    }
    #endregion
    #region processBox_Paint
    /// <summary>
    /// Fills from the left in proportion to m_percentDone. At the designer width of 152 pixels, 50
    /// percent fills 76 pixels. The 100.0f divisor keeps the fraction from truncating to 0 in
    /// integer division.
    /// </summary>
    private void processBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      e.Graphics.Clear(processBox.BackColor);
      e.Graphics.FillRectangle(Brushes.DarkBlue, 0, 0, processBox.Width * (m_percentDone / 100.0f), processBox.Height);
    }
    #endregion
    #region previewBox_Paint
    private void previewBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      if (m_previewBuffer != null)
      {
        e.Graphics.Clear(Color.Black);

        // Centres the buffer in the box. With a 504x240 box and a 400x300 buffer, x = 52 and y =
        // -30, so a buffer larger than the box is clipped evenly on both sides.
        float x = previewBox.Width / 2.0f - m_previewBuffer.Width / 2.0f;
        float y = previewBox.Height / 2.0f - m_previewBuffer.Height / 2.0f;

        e.Graphics.DrawImage(m_previewBuffer, x, y);
      }
    }
    #endregion
    #region cancelRenderButton_Click
    /// <summary>
    /// Only clears the flag; the buttons go back to normal when the render thread finishes and runs
    /// RestoreRenderButtons.
    /// </summary>
    private void cancelRenderButton_Click(object sender, System.EventArgs e)
    {
      m_continueRender = false;
    }
    #endregion
    #region flashHtmlButton_Click
    /// <summary>
    /// Uses "test.swf" until a rendered file is known, and otherwise only the file name without its
    /// folder, together with the last-rendered width and height.
    /// </summary>
    private void flashHtmlButton_Click(object sender, System.EventArgs e)
    {
      string filename = "test.swf";

      if (m_lastRenderedFile != null)
      {
        filename = Path.GetFileName(m_lastRenderedFile);
      }
      FlashHtmlForm flashHtmlForm = new FlashHtmlForm();

      flashHtmlForm.File = filename;
      flashHtmlForm.ResolutionWidth = m_lastRenderedResolutionWidth;
      flashHtmlForm.ResolutionHeight = m_lastRenderedResolutionHeight;
      flashHtmlForm.ShowDialog();
    }
    #endregion
    #region RefreshOpenButton
    /// <summary>
    /// The Open button is enabled exactly when a rendered file path is known.
    /// </summary>
    public void RefreshOpenButton()
    {
      openButton.Enabled = (m_lastRenderedFile != null);
    }
    #endregion
    #region openButton_Click
    /// <summary>
    /// Process.Start with a file path opens it in the application registered for that file type.
    /// Any failure, such as a missing file or no associated program, is shown in an error box
    /// instead of propagating.
    /// </summary>
    private void openButton_Click(object sender, System.EventArgs e)
    {
      if (m_lastRenderedFile != null)
      {
        try
        {
          System.Diagnostics.Process.Start(m_lastRenderedFile);
        }
        catch (Exception ex)
        {
          MessageBox.Show(this, ex.Message, IxlaNex.Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    #endregion
    #region mp4_CheckedChanged
    /// <summary>
    /// Each conversion check box writes straight into the document's AnimationInfo, so a change
    /// takes effect without a separate save step in this dialog.
    /// </summary>
    private void mp4_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.MP4 = mp4.Checked;
    }
    #endregion
    #region mov_CheckedChanged
    private void mov_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.MOV = mov.Checked;
    }
    #endregion
    #region mpeg_CheckedChanged
    private void mpeg_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.MPEG = mpeg.Checked;
    }
    #endregion
    #region flv_CheckedChanged
    private void flv_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.FLV = flv.Checked;
    }
    #endregion
    #region asf_CheckedChanged
    private void asf_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.ASF = asf.Checked;
    }
    #endregion
    #region m4v_CheckedChanged
    private void m4v_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.M4V = m4v.Checked;
    }
    #endregion
    #region vcd_CheckedChanged
    private void vcd_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.VCD = vcd.Checked;
    }
    #endregion
    #region vob_CheckedChanged
    private void vob_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.VOB = vob.Checked;
    }
    #endregion
    #region swf_CheckedChanged
    private void swf_CheckedChanged(object sender, System.EventArgs e)
    {
      m_stickmanDocument.AnimationInfo.SWF = swf.Checked;
    }
    #endregion
    #region RenderForm_Closing
    /// <summary>
    /// Set and cleared only by ProcessRenderingStarted and ProcessRenderingComplete.
    /// </summary>
    private bool m_isRendering = false;
    /// <summary>
    /// Cancelling the Closing event keeps the form open for as long as the flag is set; the user
    /// has to wait or cancel the render first.
    /// </summary>
    private void RenderForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (m_isRendering) e.Cancel = true;
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer's component container only on explicit disposal, not when called
      // from a finalizer.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Designer
    /// <summary>
    /// Designer-created controls; several are exposed through ProcessBox, ProcessLabel and
    /// PreviewBox for the render code.
    /// </summary>
    internal System.Windows.Forms.Label Label1;
    internal System.Windows.Forms.ComboBox cameraComboBox;
    internal System.Windows.Forms.TextBox resolutionWidthTextBox;
    internal System.Windows.Forms.TextBox resolutionHeightTextBox;
    internal System.Windows.Forms.Label Label2;
    internal System.Windows.Forms.Label Label3;
    internal System.Windows.Forms.Label Label4;
    internal System.Windows.Forms.TextBox startFrameTextBox;
    internal System.Windows.Forms.TextBox endFrameTextBox;
    internal System.Windows.Forms.Label Label5;
    internal System.Windows.Forms.Label Label6;
    internal System.Windows.Forms.Label folderLabel;
    internal System.Windows.Forms.ComboBox formatComboBox;
    internal System.Windows.Forms.Button saveCameraButton;
    internal System.Windows.Forms.GroupBox outputGroupBox;
    internal System.Windows.Forms.GroupBox framesGroupBox;
    internal System.Windows.Forms.Label Label7;
    internal System.Windows.Forms.Label previewLabel;
    internal System.Windows.Forms.PictureBox previewBox;
    internal System.Windows.Forms.Button startButton;
    internal System.Windows.Forms.ComboBox resolutionComboBox;
    internal System.Windows.Forms.RadioButton resolutionCustomRadioButton;
    internal System.Windows.Forms.RadioButton resolutionPresetRadioButton;
    internal System.Windows.Forms.Label Label9;
    internal System.Windows.Forms.NumericUpDown framesPerSecondNumeric;
    internal System.Windows.Forms.Button setDefaultFormatButton;
    internal System.Windows.Forms.ErrorProvider errorProvider;
    internal System.Windows.Forms.PictureBox processBox;
    internal System.Windows.Forms.Label processLabel;
    internal System.Windows.Forms.Button flashHtmlButton;
    internal System.Windows.Forms.Button openButton;
    private System.Windows.Forms.GroupBox convertAviGroupBox;
    private System.Windows.Forms.CheckBox vob;
    private System.Windows.Forms.CheckBox vcd;
    private System.Windows.Forms.CheckBox swf;
    private System.Windows.Forms.CheckBox asf;
    private System.Windows.Forms.CheckBox flv;
    private System.Windows.Forms.CheckBox m4v;
    private System.Windows.Forms.CheckBox mov;
    private System.Windows.Forms.CheckBox mp4;
    private System.Windows.Forms.CheckBox mpeg;
    private System.Windows.Forms.CheckBox compressCheckBox;
    internal System.Windows.Forms.Button cancelRenderButton;
    private System.ComponentModel.IContainer components = null;

    #endregion
    /// <summary>
    /// Builds the layout and wires the open button, the nine conversion check boxes and Closing.
    /// Format item texts and the 25 frames per second default set here are overridden in Load, and
    /// other handlers are attached in the constructor.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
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
      this.convertAviGroupBox = new System.Windows.Forms.GroupBox();
      this.vob = new System.Windows.Forms.CheckBox();
      this.vcd = new System.Windows.Forms.CheckBox();
      this.swf = new System.Windows.Forms.CheckBox();
      this.asf = new System.Windows.Forms.CheckBox();
      this.flv = new System.Windows.Forms.CheckBox();
      this.m4v = new System.Windows.Forms.CheckBox();
      this.mov = new System.Windows.Forms.CheckBox();
      this.mp4 = new System.Windows.Forms.CheckBox();
      this.mpeg = new System.Windows.Forms.CheckBox();
      this.compressCheckBox = new System.Windows.Forms.CheckBox();
      this.outputGroupBox.SuspendLayout();
      this.framesGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
      this.convertAviGroupBox.SuspendLayout();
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
      this.cameraComboBox.Location = new System.Drawing.Point(104, 29);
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
      this.resolutionComboBox.Location = new System.Drawing.Point(120, 54);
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
                                                            "Video",
                                                            "Vector",
                                                            "Single Frames"});
      this.formatComboBox.Location = new System.Drawing.Point(120, 22);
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
      this.setDefaultFormatButton.Location = new System.Drawing.Point(120, 109);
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
      this.saveCameraButton.Location = new System.Drawing.Point(104, 109);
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
      this.previewBox.Size = new System.Drawing.Size(504, 240);
      this.previewBox.TabIndex = 19;
      this.previewBox.TabStop = false;
      // 
      // startButton
      // 
      this.startButton.BackColor = System.Drawing.SystemColors.Control;
      this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.startButton.Location = new System.Drawing.Point(352, 216);
      this.startButton.Name = "startButton";
      this.startButton.Size = new System.Drawing.Size(64, 23);
      this.startButton.TabIndex = 21;
      this.startButton.Text = "Start...";
      // 
      // flashHtmlButton
      // 
      this.flashHtmlButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.flashHtmlButton.BackColor = System.Drawing.SystemColors.Control;
      this.flashHtmlButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.flashHtmlButton.Location = new System.Drawing.Point(472, 256);
      this.flashHtmlButton.Name = "flashHtmlButton";
      this.flashHtmlButton.Size = new System.Drawing.Size(168, 24);
      this.flashHtmlButton.TabIndex = 2;
      this.flashHtmlButton.Text = "Flash Html Code";
      this.flashHtmlButton.Visible = false;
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
      // convertAviGroupBox
      // 
      this.convertAviGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.convertAviGroupBox.Controls.Add(this.vob);
      this.convertAviGroupBox.Controls.Add(this.vcd);
      this.convertAviGroupBox.Controls.Add(this.swf);
      this.convertAviGroupBox.Controls.Add(this.asf);
      this.convertAviGroupBox.Controls.Add(this.flv);
      this.convertAviGroupBox.Controls.Add(this.m4v);
      this.convertAviGroupBox.Controls.Add(this.mov);
      this.convertAviGroupBox.Controls.Add(this.mp4);
      this.convertAviGroupBox.Controls.Add(this.mpeg);
      this.convertAviGroupBox.Location = new System.Drawing.Point(472, 256);
      this.convertAviGroupBox.Name = "convertAviGroupBox";
      this.convertAviGroupBox.Size = new System.Drawing.Size(168, 72);
      this.convertAviGroupBox.TabIndex = 28;
      this.convertAviGroupBox.TabStop = false;
      this.convertAviGroupBox.Text = "Convert Video";
      this.convertAviGroupBox.Visible = false;
      // 
      // vob
      // 
      this.vob.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.vob.Location = new System.Drawing.Point(56, 48);
      this.vob.Name = "vob";
      this.vob.Size = new System.Drawing.Size(48, 16);
      this.vob.TabIndex = 7;
      this.vob.Text = "VOB";
      this.vob.CheckedChanged += new System.EventHandler(this.vob_CheckedChanged);
      // 
      // vcd
      // 
      this.vcd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.vcd.Location = new System.Drawing.Point(8, 48);
      this.vcd.Name = "vcd";
      this.vcd.Size = new System.Drawing.Size(48, 16);
      this.vcd.TabIndex = 6;
      this.vcd.Text = "VCD";
      this.vcd.CheckedChanged += new System.EventHandler(this.vcd_CheckedChanged);
      // 
      // swf
      // 
      this.swf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.swf.Location = new System.Drawing.Point(104, 48);
      this.swf.Name = "swf";
      this.swf.Size = new System.Drawing.Size(52, 16);
      this.swf.TabIndex = 8;
      this.swf.Text = "SWF";
      this.swf.CheckedChanged += new System.EventHandler(this.swf_CheckedChanged);
      // 
      // asf
      // 
      this.asf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.asf.Location = new System.Drawing.Point(56, 32);
      this.asf.Name = "asf";
      this.asf.Size = new System.Drawing.Size(48, 16);
      this.asf.TabIndex = 4;
      this.asf.Text = "ASF";
      this.asf.CheckedChanged += new System.EventHandler(this.asf_CheckedChanged);
      // 
      // flv
      // 
      this.flv.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.flv.Location = new System.Drawing.Point(8, 32);
      this.flv.Name = "flv";
      this.flv.Size = new System.Drawing.Size(48, 16);
      this.flv.TabIndex = 3;
      this.flv.Text = "FLV";
      this.flv.CheckedChanged += new System.EventHandler(this.flv_CheckedChanged);
      // 
      // m4v
      // 
      this.m4v.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.m4v.Location = new System.Drawing.Point(104, 32);
      this.m4v.Name = "m4v";
      this.m4v.Size = new System.Drawing.Size(52, 16);
      this.m4v.TabIndex = 5;
      this.m4v.Text = "M4V";
      this.m4v.CheckedChanged += new System.EventHandler(this.m4v_CheckedChanged);
      // 
      // mov
      // 
      this.mov.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.mov.Location = new System.Drawing.Point(56, 16);
      this.mov.Name = "mov";
      this.mov.Size = new System.Drawing.Size(48, 16);
      this.mov.TabIndex = 1;
      this.mov.Text = "MOV";
      this.mov.CheckedChanged += new System.EventHandler(this.mov_CheckedChanged);
      // 
      // mp4
      // 
      this.mp4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.mp4.Location = new System.Drawing.Point(8, 16);
      this.mp4.Name = "mp4";
      this.mp4.Size = new System.Drawing.Size(48, 16);
      this.mp4.TabIndex = 0;
      this.mp4.Text = "MP4";
      this.mp4.CheckedChanged += new System.EventHandler(this.mp4_CheckedChanged);
      // 
      // mpeg
      // 
      this.mpeg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.mpeg.Location = new System.Drawing.Point(104, 16);
      this.mpeg.Name = "mpeg";
      this.mpeg.Size = new System.Drawing.Size(52, 16);
      this.mpeg.TabIndex = 2;
      this.mpeg.Text = "MPEG";
      this.mpeg.CheckedChanged += new System.EventHandler(this.mpeg_CheckedChanged);
      // 
      // compressCheckBox
      // 
      this.compressCheckBox.Checked = true;
      this.compressCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.compressCheckBox.Location = new System.Drawing.Point(16, 280);
      this.compressCheckBox.Name = "compressCheckBox";
      this.compressCheckBox.TabIndex = 29;
      this.compressCheckBox.Text = "Compress";
      // 
      // RenderForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
      this.BackColor = System.Drawing.Color.WhiteSmoke;
      this.ClientSize = new System.Drawing.Size(648, 510);
      this.Controls.Add(this.compressCheckBox);
      this.Controls.Add(this.flashHtmlButton);
      this.Controls.Add(this.convertAviGroupBox);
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
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "RenderForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Render Dialog";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.RenderForm_Closing);
      this.outputGroupBox.ResumeLayout(false);
      this.framesGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
      this.convertAviGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
