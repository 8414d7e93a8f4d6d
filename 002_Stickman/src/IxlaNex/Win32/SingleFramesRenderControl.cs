/*
 * Collects a frame rate and an output resolution, checks them, and starts a worker thread that
 * passes a frame range to RenderAction.Render to write single frames into an output folder. The
 * host sets the document, render info, frame range, output folder and camera through properties
 * before the control loads; on load the captions are localized and the inputs are filled from the
 * render info. While rendering, the control exposes its progress box, preview box, preview bitmap,
 * percentage and continue flag as public properties, and its paint handlers draw the progress bar
 * and the centered preview from those values. Cancel clears the continue flag, and Open launches
 * the last rendered file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using IxlaNex;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using IxlaNex.Win32;

namespace IxlaNex.Win32
{
    /// <summary>
    /// Implements IRenderActionForm so that RenderAction.Render can be given this control as its
    /// first argument.
    /// </summary>
    public class SingleFramesRenderControl : System.Windows.Forms.UserControl, IRenderActionForm
    {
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
        private System.Windows.Forms.TextBox customX;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button setDefaultButton;
        private System.Windows.Forms.TextBox customY;
        internal System.Windows.Forms.Button openButton;
        /// <summary>
        /// Used by RenderingCamera to look up the frame manager of a named camera.
        /// </summary>
        private StickmanDocument m_stickmanDocument = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        internal System.Windows.Forms.Button cancelRenderButton;
        /// <summary>
        /// Progress on a 0 to 100 scale; processBox_Paint turns it into the width of the filled
        /// bar.
        /// </summary>
        private int m_percentDone = 0;
		private System.ComponentModel.IContainer components = null;
		private IClip m_clip = null;
        private int m_startFrame = 0;
        private int m_endFrame = 0;
        /// <summary>
        /// Must be set before the control loads, because RenderForm_Load reads it without a null
        /// check.
        /// </summary>
        private StickmanRenderInfo m_stickmanRenderInfo = null;
        private string m_outputFolder;
        private int m_renderBoxWidth = 0;
        private int m_renderBoxHeight = 0;
        private CultureThread m_renderThread = null;
        /// <summary>
        /// Its matrix is returned by RenderingCamera when no camera name is given.
        /// </summary>
        private MatrixElement m_designCamera = null;
        private System.Drawing.Bitmap m_previewBuffer = null;
        private string m_lastRenderedFile = null;
        private RENDER_TYPE m_lastRenderedFormat;
        private int m_lastRenderedResolutionWidth = 0;
        private int m_lastRenderedResolutionHeight = 0;
        /// <summary>
        /// Cleared by the Cancel button and exposed through ContinueRender.
        /// </summary>
        private bool m_continueRender;
        private bool m_useAntigrain = false;
        /// <summary>
        /// Null selects the design camera in RenderingCamera.
        /// </summary>
        private string m_selectedCamera = null;

		public SingleFramesRenderControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // This handler is added after the Load handler wired in InitializeComponent, so the
            // captions are localized first and the inputs are then filled from the render info.
            this.Load += new EventHandler(RenderForm_Load);
            this.cancelRenderButton.Click += new EventHandler(cancelRenderButton_Click);
            this.previewBox.Paint += new PaintEventHandler(previewBox_Paint);
            this.processBox.Paint += new PaintEventHandler(processBox_Paint);
            this.startButton.Click += new EventHandler(startButton_Click);
            if (RenderingStarted != null)
                RenderingStarted(this, new EventArgs());
            if (RenderingComplete != null)
                RenderingComplete(this, new EventArgs());
            StickmanLayout.Colors.SetImportantButton(startButton);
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        private void InitializeComponent()
        {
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
            this.customX = new System.Windows.Forms.TextBox();
            this.customY = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.setDefaultButton = new System.Windows.Forms.Button();
            this.openButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // Label7
            // 
            this.Label7.Location = new System.Drawing.Point(16, 72);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(120, 23);
            this.Label7.TabIndex = 7;
            this.Label7.Text = "Process";
            // 
            // processLabel
            // 
            this.processLabel.Location = new System.Drawing.Point(304, 72);
            this.processLabel.Name = "processLabel";
            this.processLabel.Size = new System.Drawing.Size(48, 23);
            this.processLabel.TabIndex = 8;
            this.processLabel.Text = "0 %";
            this.processLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // previewLabel
            // 
            this.previewLabel.Location = new System.Drawing.Point(16, 104);
            this.previewLabel.Name = "previewLabel";
            this.previewLabel.Size = new System.Drawing.Size(120, 23);
            this.previewLabel.TabIndex = 9;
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
            this.previewBox.Size = new System.Drawing.Size(216, 136);
            this.previewBox.TabIndex = 19;
            this.previewBox.TabStop = false;
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startButton.BackColor = System.Drawing.SystemColors.Control;
            this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startButton.Location = new System.Drawing.Point(144, 248);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(64, 23);
            this.startButton.TabIndex = 10;
            this.startButton.Text = "Start...";
            // 
            // Label9
            // 
            this.Label9.Location = new System.Drawing.Point(16, 16);
            this.Label9.Name = "Label9";
            this.Label9.Size = new System.Drawing.Size(136, 23);
            this.Label9.TabIndex = 0;
            this.Label9.Text = "Frames Per Second";
            // 
            // framesPerSecondNumeric
            // 
            this.framesPerSecondNumeric.Location = new System.Drawing.Point(144, 16);
            this.framesPerSecondNumeric.Name = "framesPerSecondNumeric";
            this.framesPerSecondNumeric.Size = new System.Drawing.Size(56, 20);
            this.framesPerSecondNumeric.TabIndex = 1;
            this.framesPerSecondNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.framesPerSecondNumeric.Value = new decimal(new int[] {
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
            this.cancelRenderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelRenderButton.Location = new System.Drawing.Point(216, 248);
            this.cancelRenderButton.Name = "cancelRenderButton";
            this.cancelRenderButton.Size = new System.Drawing.Size(64, 23);
            this.cancelRenderButton.TabIndex = 11;
            this.cancelRenderButton.Text = "Cancel";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 23);
            this.label1.TabIndex = 2;
            this.label1.Text = "Resolution";
            // 
            // customX
            // 
            this.customX.Location = new System.Drawing.Point(144, 40);
            this.customX.Name = "customX";
            this.customX.Size = new System.Drawing.Size(48, 20);
            this.customX.TabIndex = 3;
            this.customX.Text = "400";
            this.customX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // customY
            // 
            this.customY.Location = new System.Drawing.Point(208, 40);
            this.customY.Name = "customY";
            this.customY.Size = new System.Drawing.Size(48, 20);
            this.customY.TabIndex = 5;
            this.customY.Text = "300";
            this.customY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(192, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(16, 23);
            this.label2.TabIndex = 4;
            this.label2.Text = "x";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // setDefaultButton
            // 
            this.setDefaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.setDefaultButton.BackColor = System.Drawing.SystemColors.Control;
            this.setDefaultButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.setDefaultButton.Location = new System.Drawing.Point(264, 40);
            this.setDefaultButton.Name = "setDefaultButton";
            this.setDefaultButton.Size = new System.Drawing.Size(96, 23);
            this.setDefaultButton.TabIndex = 6;
            this.setDefaultButton.Text = "Set Default";
            this.setDefaultButton.Click += new System.EventHandler(this.setDefaultButton_Click);
            // 
            // openButton
            // 
            this.openButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.openButton.BackColor = System.Drawing.SystemColors.Control;
            this.openButton.Enabled = false;
            this.openButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openButton.Location = new System.Drawing.Point(288, 248);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(64, 23);
            this.openButton.TabIndex = 26;
            this.openButton.Text = "Open...";
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // SingleFramesRenderControl
            // 
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.setDefaultButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.customY);
            this.Controls.Add(this.customX);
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
            this.Name = "SingleFramesRenderControl";
            this.Size = new System.Drawing.Size(368, 280);
            this.Load += new System.EventHandler(this.WebContentRenderForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region Properties ####################################################################################

        public IClip Clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        public bool UseAntigrain
        {
            get { return m_useAntigrain; }
            set { m_useAntigrain = value; }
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

        public string SelectedCamera
        {
            get { return m_selectedCamera; }
            set { m_selectedCamera = value; }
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
            set 
            {
                // Besides storing the object, the setter copies its resolution into the
                // last-rendered width and height, which flashHtmlButton_Click later reads.
                m_stickmanRenderInfo = value;
                if(m_stickmanRenderInfo != null)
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
        #endregion
       
        private void RenderForm_Load(object sender, EventArgs e)
        {
            // The NumericUpDown keeps its default range of 0 to 100, so a frame rate outside that
            // range makes this assignment throw ArgumentOutOfRangeException.
            framesPerSecondNumeric.Value = (decimal)m_stickmanRenderInfo.FramesPerSecond;
            this.customX.Text = m_stickmanRenderInfo.RenderWidth.ToString();
            this.customY.Text = m_stickmanRenderInfo.RenderHeight.ToString();
        }

        public System.Drawing.Drawing2D.Matrix RenderingCamera(string camera, float time)
        {
            // With no camera name, the fixed design camera is used at every time.
            if(camera == null)
                return m_designCamera.Matrix;
            // The named camera's frame manager gives the camera state at the requested time, and
            // its matrix is returned.
            CameraFrameManager cameraManager = (CameraFrameManager)m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, true);
            return cameraManager.CameraAt(time).Matrix;
        }

        private void RenderThread()
        {
            RENDER_TYPE renderingFormat = RENDER_TYPE.SINGLE_FRAMES;
            // The fields are copied into locals at the start of the worker thread, so the call
            // below uses the values present when rendering began.
            int startFrame = m_startFrame;
            int endFrame = m_endFrame;
            int resW = 0;
            int resH = 0;
            int renderingFps = 0;
            string camera = m_selectedCamera;
            // The controls are read and the buttons set on the UI thread.
            Invoke(new MethodInvoker(delegate
            {
                // The text was checked by ValidateFormat before this thread started, so the parse
                // here expects a value from 1 to 3000.
                resW = int.Parse(this.customX.Text.ToString());
                resH = int.Parse(this.customY.Text.ToString());
                renderingFps = (int)this.framesPerSecondNumeric.Value;
                startButton.Enabled = false;
                cancelRenderButton.Enabled = true;
            }));
            // The format is always PNG. The pictures go into the output folder; their names are
            // decided by RenderAction.
            RenderAction.Render(this, FindForm(), startFrame, endFrame, renderingFormat, resW, resH, renderingFps, m_outputFolder, camera, true);
            // Runs once Render returns, so that Start can be used again and Cancel is disabled.
            Invoke(new MethodInvoker(delegate
            {
                startButton.Enabled = true;
                cancelRenderButton.Enabled = false;
            }));
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            // Invalid width or height stops the click here, and no thread is started.
            if (!ValidateFormat())
                return;
            // Rendering runs off the UI thread so the control can keep painting progress and the
            // preview; UI work inside RenderThread goes through Invoke.
            CultureThread t = new CultureThread(new ThreadStart(RenderThread));
            t.Start();
            m_renderThread = t;
        }

        private void processBox_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(processBox.BackColor);
            // Float division keeps partial percentages. For example, a 152-pixel box at 50 percent
            // gives a 76-pixel dark blue bar.
            e.Graphics.FillRectangle(Brushes.DarkBlue, 0, 0, (processBox.Width * (m_percentDone / 100.0f)), processBox.Height);
        }

        private void previewBox_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until a preview bitmap has been assigned.
            if (m_previewBuffer == null)
                return;

            e.Graphics.Clear(Color.Black);

            // calculate coord for align in center
            float x = (previewBox.Width / 2f) - m_previewBuffer.Width / 2f;
            // The offsets center the bitmap. For example, a 216x136 box and a 200x100 bitmap give
            // x = 8 and y = 18; a bitmap larger than the box gets negative offsets and is cropped
            // equally on both sides.
            float y = (previewBox.Height / 2f) - m_previewBuffer.Height / 2f;

            e.Graphics.DrawImage(m_previewBuffer, x, y);
        }

        private void cancelRenderButton_Click(object sender, EventArgs e)
        {
            // Only the flag is cleared here; the worker thread is not stopped directly.
            m_continueRender = false;
        }

        private void flashHtmlButton_Click(object sender, EventArgs e)
        {
            // Used as the file name when nothing has been rendered yet. Otherwise only the file
            // name of the last output is passed on, without its folder.
            string file = "test.swf";
            if (m_lastRenderedFile != null)
                file = Path.GetFileName(m_lastRenderedFile);
            global::FlashHtmlForm flashHtmlForm = new global::FlashHtmlForm();
            flashHtmlForm.File = file;
            flashHtmlForm.ResolutionWidth = m_lastRenderedResolutionWidth;
            flashHtmlForm.ResolutionHeight = m_lastRenderedResolutionHeight;
            flashHtmlForm.ShowDialog();
        }

        private bool ValidateFormat()
        {
            bool result = true;
            // Earlier errors are cleared first, so a field corrected since the last check loses
            // its marker.
            errorProvider.SetError(this.customX, null);
            errorProvider.SetError(this.customY, null);

            try
            {
                // Each field is checked in its own try block, so both can be flagged at once. A
                // value outside 1 to 3000 and an unparsable text such as "abc" both reach the
                // catch, which shows VALID_RANGE rather than the thrown message.
                int val = int.Parse(this.customX.Text);
                if(val <= 0 || val > 3000)
                    throw new Exception(Language.Rendering.INVALID_WIDTH);
            }
            catch
            {
                result = false;
                errorProvider.SetError(this.customX, Language.Rendering.VALID_RANGE);
            }
            try
            {
                int val = int.Parse(this.customY.Text);
                if (val <= 0 || val > 3000)
                    throw new Exception(Language.Rendering.INVALID_HEIGHT);
            }
            catch
            {
                result = false;
                errorProvider.SetError(this.customY, Language.Rendering.VALID_RANGE);
            }
            return result;
        }

        private void setDefaultButton_Click(object sender, EventArgs e)
        {
            if (!ValidateFormat())
                return;
            // Writes into the shared render info object, so the new resolution becomes what
            // RenderForm_Load shows the next time a control loads with this object. The
            // last-rendered width and height are not changed here.
            m_stickmanRenderInfo.RenderWidth = int.Parse(this.customX.Text);
            m_stickmanRenderInfo.RenderHeight = int.Parse(this.customY.Text);
        }

        /// <summary>
        /// Holds a named resolution. ToString gives the list text, for example "Small: 320x240" for
        /// description "Small" and size 320x240.
        /// </summary>
        public class ResolutionListItem
        {
            private string m_description;
            private int m_width;
            private int m_height;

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

        private void WebContentRenderForm_Load(object sender, EventArgs e)
        {
            this.Label9.Text = Language.Rendering.FRAMES_PER_SECOND;
            this.label1.Text = Language.Rendering.RESOLUTION;
            this.Label7.Text = Language.Common.PROCESS;
            this.previewLabel.Text = Language.Common.PREVIEW;
            this.setDefaultButton.Text = Language.Rendering.SET_DEFAULT;
            this.startButton.Text = Language.Common.START + "...";
            this.cancelRenderButton.Text = Language.Common.CANCEL;
            this.openButton.Text = Language.Menu.OPEN + "...";
            // Appends the frame range to the control text. For example, frames 0 to 24 add "
            // 0-24".
            this.Text = this.Text + " " + m_startFrame.ToString() + "-" + m_endFrame.ToString();
        }

        public void RefreshOpenButton()
        {
            // The Open button is enabled only when a rendered file path is known.
            openButton.Enabled = (m_lastRenderedFile != null);
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            if (m_lastRenderedFile != null)
            {
                try
                {
                    // Starts the file through the shell, so it opens in the program associated
                    // with its extension.
                    Process.Start(m_lastRenderedFile);
                }
                catch(Exception exc)
                {
                    // A failure to open the file is reported to the user in a message box and goes
                    // no further.
                    MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }


        /// <summary>
        /// Raised by ProcessRenderingStarted and ProcessRenderingComplete; handlers get this
        /// control as the sender and empty EventArgs.
        /// </summary>
        public event EventHandler RenderingStarted;
        public event EventHandler RenderingComplete;
        
    }
}
