/*
 * Lets the user render a frame range of a Stickman document as a movie in SWF format, at a chosen
 * frame rate and resolution. The host sets the document, render info, frame range, output folder
 * and design camera through the properties. The start button then runs the render on a
 * CultureThread, and that thread passes the control itself to IxlaNex.RenderAction.Render.
 * Progress, the preview bitmap, the cancel flag and the last rendered file are exchanged through
 * public properties. The process and preview boxes are drawn from that state in their Paint
 * handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using IxlaNex;

namespace Stickman
{
    /// <summary>
    /// Renders a frame range as a small movie (swf)
    /// </summary>
	public class SmallMovieRenderControl : System.Windows.Forms.UserControl, IRenderActionForm
	{
        #region Controls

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
        internal System.Windows.Forms.Button cancelRenderButton;
        #endregion

        #region Fields

        /// <summary>
        /// Created once with the control and handed out unchanged through the KeyManager property.
        /// </summary>
        readonly KeyManager m_keyManager = new KeyManager();

        // stickman document and frames
        StickmanDocument m_stickmanDocument;
        /// <summary>
        /// Inclusive-looking frame range passed unchanged to the renderer and shown in the title by
        /// ShowText.
        /// </summary>
        int m_startFrame, m_endFrame;

        // rendering options
        StickmanRenderInfo m_stickmanRenderInfo;

        // rendering output folder
        string m_outputFolder;

        // specific camera
        string m_selectedCamera;

        // progress
        int m_percentDone = 0;

        /// <summary>
        /// Holds only the most recently started render thread; each click of Start replaces it.
        /// </summary>
        CultureThread m_renderThread;

        // original rendering camera
        MatrixElement m_designCamera;

        // image buffer
        Bitmap m_previewBuffer;

        /// <summary>
        /// Null until a render has produced a file; RefreshOpenButton and the open handler both key
        /// off this null check.
        /// </summary>
        string m_lastRenderedFile;
        RENDER_TYPE m_lastRenderedFormat;
        int m_lastRenderedResolutionWidth, m_lastRenderedResolutionHeight;

        /// <summary>
        /// Cancel sets this to false; the control does nothing else to stop the render thread.
        /// </summary>
        bool m_continueRender;

        // width and height displayed by progress and preview boxes
        int m_renderBoxWidth = 0, m_renderBoxHeight = 0;
		#endregion

		private System.ComponentModel.IContainer components = null;

		public SmallMovieRenderControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These handlers are wired here rather than in InitializeComponent, so designer
			// regeneration leaves them intact.
			this.cancelRenderButton.Click += new EventHandler(cancelRenderButton_Click);
			this.previewBox.Paint += new PaintEventHandler(previewBox_Paint);
			this.processBox.Paint += new PaintEventHandler(processBox_Paint);

			this.startButton.Click += new EventHandler(startButton_Click);

			// Runs before the host can set the frame range, so the title first ends in "0-0" until
			// ShowText is called again.
			ShowText();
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
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// resolutionComboBox
			// 
			this.resolutionComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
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
			this.Label7.Size = new System.Drawing.Size(104, 23);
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
			this.processLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// previewLabel
			// 
			this.previewLabel.Location = new System.Drawing.Point(16, 104);
			this.previewLabel.Name = "previewLabel";
			this.previewLabel.Size = new System.Drawing.Size(104, 23);
			this.previewLabel.TabIndex = 18;
			this.previewLabel.Text = "Preview";
			// 
			// previewBox
			// 
			this.previewBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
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
			this.startButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.startButton.BackColor = System.Drawing.Color.PowderBlue;
			this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.cancelRenderButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.cancelRenderButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelRenderButton.Enabled = false;
            this.cancelRenderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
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
			this.label1.Size = new System.Drawing.Size(112, 23);
			this.label1.TabIndex = 27;
			this.label1.Text = "Resolution";
			// 
			// openButton
			// 
			this.openButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.openButton.BackColor = System.Drawing.SystemColors.Control;
			this.openButton.Enabled = false;
			this.openButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.openButton.Location = new System.Drawing.Point(288, 256);
			this.openButton.Name = "openButton";
			this.openButton.Size = new System.Drawing.Size(64, 23);
			this.openButton.TabIndex = 28;
			this.openButton.Text = "Open...";
			this.openButton.Click += new System.EventHandler(this.openButton_Click);
			// 
			// SmallMovieRenderControl
			// 
			this.BackColor = System.Drawing.Color.AliceBlue;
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
			this.Name = "SmallMovieRenderControl";
			this.Size = new System.Drawing.Size(368, 286);
			((System.ComponentModel.ISupportInitialize)(this.framesPerSecondNumeric)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Null means the design camera; RefreshCameras clears names the document no longer
		/// contains.
		/// </summary>
		public string SelectedCamera
		{
			get
			{
				return m_selectedCamera;
			}
			set
			{
				m_selectedCamera = value;
			}
		}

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

		public IxlaNex.RENDER_TYPE LastRenderedFormat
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
		/// Percentage 0 to 100 used by processBox_Paint as the filled fraction of the bar.
		/// </summary>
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
		/// Drawn centred in previewBox by previewBox_Paint; while null, the box keeps its black
		/// background.
		/// </summary>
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

		public KeyManager KeyManager
		{
			get
			{
				return m_keyManager;
			}

		}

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

		public StickmanRenderInfo StickmanRenderInfo 
		{
			get 
			{
				return m_stickmanRenderInfo;
			}
			set 
			{
				m_stickmanRenderInfo = value;
			}
		}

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

		public MatrixElement DesignCamera 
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

        

        /// <summary>
        /// Combo box entry pairing a label with a pixel size; the combo box shows its ToString
        /// text, e.g. "NTSC DV: 720x480".
        /// </summary>
        public class ResolutionListItem
        {
            string m_description;
            int m_width;
            int m_height;

            public string Description
            {
                get
                {
                    return m_description;
                }

                set
                {
                    m_description = value;
                }
            }

            public int Width
            {
                get
                {
                    return m_width;
                }

                set
                {
                    m_width = value;
                }
            }

            public int Height
            {
                get
                {
                    return m_height;
                }

                set
                {
                    m_height = value;
                }
            }

            public override String ToString()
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
        /// Fills the list only when it is empty, so repeated calls add no duplicates. The list
        /// order is preview 400x300, multimedia 320x240, NTSC DV, NTSC square, PAL DV, PAL square,
        /// so index 0 is the 400x300 preview size.
        /// </summary>
        public void RefreshResolutions()
        {
            if (resolutionComboBox.Items.Count == 0)
            {
                ResolutionListItem defaultItem = new ResolutionListItem(Language.Common.PREVIEW, 400, 300);
                ResolutionListItem multimediaItem = new ResolutionListItem(Language.Rendering.MULTIMEDIA, 320, 240);
                ResolutionListItem PAL_squareItem = new ResolutionListItem("PAL " + Language.Rendering.SQUARE, 768, 576);
                ResolutionListItem NTSC_squareItem = new ResolutionListItem("NTSC " + Language.Rendering.SQUARE, 640, 480);
                ResolutionListItem PAL_DVItem = new ResolutionListItem("PAL DV", 720, 576);
                ResolutionListItem NTSC_DVItem = new ResolutionListItem("NTSC DV", 720, 480);

                resolutionComboBox.Items.Add(defaultItem);
                resolutionComboBox.Items.Add(multimediaItem);
                resolutionComboBox.Items.Add(NTSC_DVItem);
                resolutionComboBox.Items.Add(NTSC_squareItem);
                resolutionComboBox.Items.Add(PAL_DVItem);
                resolutionComboBox.Items.Add(PAL_squareItem);
            }
        }

        /// <summary>
        /// Shows the frames per second of the render settings.
        /// </summary>
        public void RefreshFramesPerSecond()
        {
            // Requires StickmanRenderInfo to be set first; the cast to decimal must fall within
            // the numeric's Minimum and Maximum or assigning Value throws.
            framesPerSecondNumeric.Value = (decimal)m_stickmanRenderInfo.FramesPerSecond;
        }

        /// <summary>
        /// This control has no camera list: a selected camera that the document no longer has is
        /// dropped, so the design camera is used.
        /// </summary>
        public void RefreshCameras()
        {
            // Array.IndexOf returns -1 when the name is absent, which is the only case that resets
            // the selection.
            if (m_selectedCamera != null && Array.IndexOf(m_stickmanDocument.GetCameraes(), m_selectedCamera) == -1)
                m_selectedCamera = null;
        }

        /// <summary>
        /// Starts on the first entry and then switches to the entry whose width and height both
        /// equal the render info's size; if none matches, index 0 stays selected.
        /// </summary>
        void RenderForm_Load(object sender, System.EventArgs e)
        {
            RefreshResolutions();

            resolutionComboBox.SelectedIndex = 0;

            framesPerSecondNumeric.Value = (decimal)m_stickmanRenderInfo.FramesPerSecond;

            foreach (ResolutionListItem rItem in resolutionComboBox.Items)
            {
                if (rItem.Width == m_stickmanRenderInfo.RenderWidth && rItem.Height == m_stickmanRenderInfo.RenderHeight)
                {
                    resolutionComboBox.SelectedItem = rItem;
                    break;
                }
            }
        }

        /// <summary>
        /// Falls back to the design camera's matrix when no camera is named or the document has no
        /// camera frame manager for it. Otherwise the matrix is the named camera's pose at the
        /// given time. m_designCamera must be set before this runs.
        /// </summary>
        public System.Drawing.Drawing2D.Matrix RenderingCamera(string camera, float time)
        {
            // original design camera
            if (camera == null)
                return m_designCamera.Matrix;

            // The false argument is passed through unchanged to FrameManager.
            CameraFrameManager anim = (CameraFrameManager)m_stickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, false);

            if (anim == null)
                return m_designCamera.Matrix;

            return anim.CameraAt(time).Matrix;
        }


        /// <summary>
        /// Runs on the worker thread. Fields are copied into locals before rendering, and the
        /// controls are read through Invoke because WinForms controls belong to the UI thread.
        /// Invoke blocks until the delegate finishes, so width, height and framesPerSecond are
        /// filled in before Render is called.
        /// </summary>
        void RenderThread()
        {
            // The output format is fixed to SWF here; the resolution and frame rate are the only
            // choices on the form.
            RENDER_TYPE formatId = RENDER_TYPE.SWF;
            int startFrame, endFrame;

            startFrame = this.m_startFrame;
            endFrame = this.m_endFrame;

            int width = 0, height = 0;
            int framesPerSecond = 0;

            string camera = this.m_selectedCamera;
            
            // The controls are read and the buttons set on the UI thread.
            Invoke(new MethodInvoker(delegate
            {
                ResolutionListItem rItem = ((ResolutionListItem)resolutionComboBox.SelectedItem);

                width = rItem.Width;
                height = rItem.Height;

                // The decimal value is truncated to an int, e.g. 25 stays 25.
                framesPerSecond = (int)framesPerSecondNumeric.Value;

                startButton.Enabled = false;
                cancelRenderButton.Enabled = true;
            }));
            // Blocks this worker thread until rendering returns; the control itself is the
            // IRenderActionForm passed in.
            IxlaNex.RenderAction.Render(this, FindForm(), startFrame, endFrame, formatId, width, height, framesPerSecond, m_outputFolder, camera);

            // Restores the buttons on the UI thread once Render has returned.
            Invoke(new MethodInvoker(delegate
            {
                startButton.Enabled = true;
                cancelRenderButton.Enabled = false;
            }));
        }
		
        private void startButton_Click(object sender, EventArgs e)
        {
            // Each click creates and starts a new thread; the start button is disabled only once
            // that thread's first Invoke runs.
            CultureThread thr = new CultureThread(new System.Threading.ThreadStart(RenderThread));
            thr.Start();

            m_renderThread = thr;
        }

		private void processBox_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.Clear(this.processBox.BackColor);
			// Dividing by 100f keeps the fraction in floating point, so an integer percent is not
			// truncated to zero; e.g. with a width of 152 and 50 %, the bar is 76 pixels wide.
			e.Graphics.FillRectangle(Brushes.DarkBlue, 0, 0, this.processBox.Width * (this.m_percentDone / 100f), this.processBox.Height);
        }

        void previewBox_Paint(object sender, PaintEventArgs e)
        {
            if (m_previewBuffer != null)
            {
                e.Graphics.Clear(Color.Black);
                // Centres the buffer; e.g. a 216x144 box with a 400x300 buffer gives x = 108 - 200
                // = -92 and y = 72 - 150 = -78, so the image is cropped equally on each side.
                float x = this.previewBox.Width / 2f - this.m_previewBuffer.Width / 2f;
                float y = this.previewBox.Height / 2f - this.m_previewBuffer.Height / 2f;

                e.Graphics.DrawImage(m_previewBuffer, x, y);
            }
        }

		
        void cancelRenderButton_Click(object sender, EventArgs e)
        {
            m_continueRender = false;
        }

		/// <summary>
		/// Shows the dialog only once a render has produced a file, passing it the bare file name
		/// and the last rendered size.
		/// </summary>
		private void flashHtmlButton_Click(object sender, System.EventArgs e)
		{
			if (m_lastRenderedFile != null)
			{
				FlashHtmlForm flashHtmlForm = new FlashHtmlForm();

				flashHtmlForm.File = System.IO.Path.GetFileName(m_lastRenderedFile);
				flashHtmlForm.ResolutionWidth = m_lastRenderedResolutionWidth;
				flashHtmlForm.ResolutionHeight = m_lastRenderedResolutionHeight;
				flashHtmlForm.ShowDialog();
			}
		}

		#region Show text after language-switch
		/// <summary>
		/// Reapplies every caption from the Language tables, so calling it again after the language
		/// changes updates the control.
		/// </summary>
		public void ShowText()
		{
			this.Text = Language.Rendering.SMALL_MOVIE_RENDERING;
            
			// label
			Label9.Text = Language.Rendering.FRAMES_PER_SECOND;
			label1.Text = Language.Rendering.RESOLUTION;

			// label
			Label7.Text = Language.Common.PROCESS;

			// label
			previewLabel.Text = Language.Common.PREVIEW;

			// start_Button
			startButton.Text = Language.Common.START + "...";

            // cancel_Button
			cancelRenderButton.Text = Language.Common.CANCEL;

			// openButton
			openButton.Text = Language.Menu.OPEN + "...";

			// Appends the frame range to the title, e.g. "… 10-50".
			this.Text = this.Text + " " + m_startFrame.ToString() + "-" + m_endFrame.ToString();
		}
		#endregion

		public void RefreshOpenButton()
		{
			// Enabled only when a rendered file path is known.
			openButton.Enabled = (m_lastRenderedFile != null);
		}

		private void openButton_Click(object sender, System.EventArgs e)
		{
			if (m_lastRenderedFile != null)
			{

				try
				{
					// Process.Start on a file path opens it with the application registered for
					// its type; any failure is shown as an error message rather than thrown.
					Process.Start(m_lastRenderedFile);
				}
				catch (Exception exc)
				{
					MessageBox.Show(this, exc.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

			}
		}

        IClip m_clip;
        public IClip Clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        bool m_useAntigrain;
        public bool UseAntigrain
        {
            get { return m_useAntigrain; }
            set { m_useAntigrain = value; }
        }

        /// <summary>
        /// Raises RenderingStarted only when at least one handler is attached, since the delegate
        /// field is null otherwise.
        /// </summary>
        public void ProcessRenderingStarted()
        {
            if (m_renderingStarted != null)
                m_renderingStarted(this, EventArgs.Empty);
        }

        public void ProcessRenderingComplete()
        {
            if (m_renderingComplete != null)
                m_renderingComplete(this, EventArgs.Empty);
        }

        /// <summary>
        /// Backing delegate for the explicit add and remove accessors below, which combine and
        /// remove handlers by hand.
        /// </summary>
        event EventHandler m_renderingStarted;
        public event EventHandler RenderingStarted
        {
            add
            {
                m_renderingStarted =(EventHandler)Delegate.Combine(m_renderingStarted, value);
            }
            remove
            {
                m_renderingStarted = (EventHandler)
                    Delegate.Remove(m_renderingStarted, value);
            }
        }
        event EventHandler m_renderingComplete;
        public event EventHandler RenderingComplete
        {
            add
            {
                m_renderingComplete = (EventHandler)Delegate.Combine(m_renderingComplete, value);
            }
            remove
            {
                m_renderingComplete = (EventHandler)
                    Delegate.Remove(m_renderingComplete, value);
            }
        }

    }
}
