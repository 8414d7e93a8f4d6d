/*
 * Shows a dialog that previews a generated walk for one figure of a stickman document. The caller
 * sets Doc, SelectedFigure and DesignCamera, and optionally Testing and StartFrame, before the
 * form loads. Generate validates the text boxes and builds a WalkAction from the controls. It
 * applies that action to a fresh copy of the original document and starts a timer that steps
 * frames and repaints the preview. The last settings used are kept in static fields, so they come
 * back the next time the dialog opens in the same process. OK closes with DialogResult.OK, and the
 * generated action stays readable through WalkAction.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace IxlaNex
{
	public class WalkForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox renderBox;
		private System.Windows.Forms.Timer walkTimer;
		private System.Windows.Forms.TextBox startFrameTextBox;
		private System.Windows.Forms.TextBox endFrameTextBox;
		private Button regenerateButton;
		private TextBox frameStepTextBox;
		private CheckBox moveArmsCheckBox;
		private TrackBar liftTrackBar;
		private TrackBar kneeBendTrackBar;
		private TrackBar legSwingTrackBar;
		private TrackBar armBendTrackBar;
		private TrackBar armLeanTrackBar;
		private ErrorProvider errorProvider;
		private Button okButton;
		private Button cancel;
		private Label startFrameLabel;
		private Label endFrameLabel;
		private Label frameStepLabel;
		private Label liftLabel;
		private Label kneeBendLabel;
		private Label legSwingLabel;
		private Label armBendLabel;
		private Label armLeanLabel;
		private Label adjustInfoLabel;
		private Label optionsLabel;
		private CheckBox inverseDirectionCheckBox;
		private CheckBox followPathCheckBox;
		private Button resetDefaultSettingsButton;

		/// <summary>
		/// Owns walkTimer, so disposing this container also releases the timer.
		/// </summary>
		private Container components = null;
		
		public WalkForm()
		{
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WalkForm));
			this.renderBox = new System.Windows.Forms.PictureBox();
			this.walkTimer = new System.Windows.Forms.Timer(this.components);
			this.startFrameLabel = new System.Windows.Forms.Label();
			this.startFrameTextBox = new System.Windows.Forms.TextBox();
			this.endFrameTextBox = new System.Windows.Forms.TextBox();
			this.endFrameLabel = new System.Windows.Forms.Label();
			this.regenerateButton = new System.Windows.Forms.Button();
			this.frameStepTextBox = new System.Windows.Forms.TextBox();
			this.frameStepLabel = new System.Windows.Forms.Label();
			this.liftLabel = new System.Windows.Forms.Label();
			this.kneeBendLabel = new System.Windows.Forms.Label();
			this.moveArmsCheckBox = new System.Windows.Forms.CheckBox();
			this.optionsLabel = new System.Windows.Forms.Label();
			this.liftTrackBar = new System.Windows.Forms.TrackBar();
			this.kneeBendTrackBar = new System.Windows.Forms.TrackBar();
			this.legSwingTrackBar = new System.Windows.Forms.TrackBar();
			this.legSwingLabel = new System.Windows.Forms.Label();
			this.armBendTrackBar = new System.Windows.Forms.TrackBar();
			this.armBendLabel = new System.Windows.Forms.Label();
			this.armLeanTrackBar = new System.Windows.Forms.TrackBar();
			this.armLeanLabel = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.okButton = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.adjustInfoLabel = new System.Windows.Forms.Label();
			this.inverseDirectionCheckBox = new System.Windows.Forms.CheckBox();
			this.followPathCheckBox = new System.Windows.Forms.CheckBox();
			this.resetDefaultSettingsButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.liftTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.kneeBendTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.legSwingTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.armBendTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.armLeanTrackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// renderBox
			// 
			this.renderBox.BackColor = System.Drawing.Color.White;
			this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.renderBox.Location = new System.Drawing.Point(8, 8);
			this.renderBox.Name = "renderBox";
			this.renderBox.Size = new System.Drawing.Size(712, 576);
			this.renderBox.TabIndex = 0;
			this.renderBox.TabStop = false;
			this.renderBox.Paint += new System.Windows.Forms.PaintEventHandler(this.renderBox_Paint);
			// 
			// walkTimer
			// 
			this.walkTimer.Interval = 20;
			this.walkTimer.Tick += new System.EventHandler(this.walkTimer_Tick);
			// 
			// startFrameLabel
			// 
			this.startFrameLabel.Location = new System.Drawing.Point(728, 32);
			this.startFrameLabel.Name = "startFrameLabel";
			this.startFrameLabel.Size = new System.Drawing.Size(80, 23);
			this.startFrameLabel.TabIndex = 1;
			this.startFrameLabel.Text = "Start Frame";
			// 
			// startFrameTextBox
			// 
			this.startFrameTextBox.Location = new System.Drawing.Point(808, 32);
			this.startFrameTextBox.Name = "startFrameTextBox";
			this.startFrameTextBox.Size = new System.Drawing.Size(88, 21);
			this.startFrameTextBox.TabIndex = 2;
			this.startFrameTextBox.Text = "0";
			this.startFrameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// endFrameTextBox
			// 
			this.endFrameTextBox.Location = new System.Drawing.Point(808, 56);
			this.endFrameTextBox.Name = "endFrameTextBox";
			this.endFrameTextBox.Size = new System.Drawing.Size(88, 21);
			this.endFrameTextBox.TabIndex = 4;
			this.endFrameTextBox.Text = "100";
			this.endFrameTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// endFrameLabel
			// 
			this.endFrameLabel.Location = new System.Drawing.Point(728, 56);
			this.endFrameLabel.Name = "endFrameLabel";
			this.endFrameLabel.Size = new System.Drawing.Size(80, 23);
			this.endFrameLabel.TabIndex = 3;
			this.endFrameLabel.Text = "End Frame";
			// 
			// regenerateButton
			// 
			this.regenerateButton.BackColor = System.Drawing.SystemColors.Control;
			this.regenerateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.regenerateButton.Location = new System.Drawing.Point(728, 336);
			this.regenerateButton.Name = "regenerateButton";
			this.regenerateButton.Size = new System.Drawing.Size(168, 48);
			this.regenerateButton.TabIndex = 5;
			this.regenerateButton.Text = "Generate";
			this.regenerateButton.Click += new System.EventHandler(this.regenerateButton_Click);
			// 
			// frameStepTextBox
			// 
			this.frameStepTextBox.Location = new System.Drawing.Point(808, 88);
			this.frameStepTextBox.Name = "frameStepTextBox";
			this.frameStepTextBox.Size = new System.Drawing.Size(88, 21);
			this.frameStepTextBox.TabIndex = 7;
			this.frameStepTextBox.Text = "6";
			this.frameStepTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// frameStepLabel
			// 
			this.frameStepLabel.Location = new System.Drawing.Point(728, 88);
			this.frameStepLabel.Name = "frameStepLabel";
			this.frameStepLabel.Size = new System.Drawing.Size(80, 23);
			this.frameStepLabel.TabIndex = 6;
			this.frameStepLabel.Text = "Frame Step";
			// 
			// liftLabel
			// 
			this.liftLabel.Location = new System.Drawing.Point(728, 112);
			this.liftLabel.Name = "liftLabel";
			this.liftLabel.Size = new System.Drawing.Size(72, 23);
			this.liftLabel.TabIndex = 8;
			this.liftLabel.Text = "Lift";
			// 
			// kneeBendLabel
			// 
			this.kneeBendLabel.Location = new System.Drawing.Point(728, 136);
			this.kneeBendLabel.Name = "kneeBendLabel";
			this.kneeBendLabel.Size = new System.Drawing.Size(72, 23);
			this.kneeBendLabel.TabIndex = 10;
			this.kneeBendLabel.Text = "Knee Bend";
			// 
			// moveArmsCheckBox
			// 
			this.moveArmsCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.moveArmsCheckBox.Location = new System.Drawing.Point(736, 192);
			this.moveArmsCheckBox.Name = "moveArmsCheckBox";
			this.moveArmsCheckBox.Size = new System.Drawing.Size(144, 24);
			this.moveArmsCheckBox.TabIndex = 12;
			this.moveArmsCheckBox.Text = "Move Arms";
			// 
			// optionsLabel
			// 
			this.optionsLabel.BackColor = System.Drawing.Color.Black;
			this.optionsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.optionsLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.optionsLabel.ForeColor = System.Drawing.Color.White;
			this.optionsLabel.Location = new System.Drawing.Point(728, 8);
			this.optionsLabel.Name = "optionsLabel";
			this.optionsLabel.Size = new System.Drawing.Size(168, 16);
			this.optionsLabel.TabIndex = 14;
			this.optionsLabel.Text = "Options";
			this.optionsLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// liftTrackBar
			// 
			this.liftTrackBar.AutoSize = false;
			this.liftTrackBar.Location = new System.Drawing.Point(808, 112);
			this.liftTrackBar.Name = "liftTrackBar";
			this.liftTrackBar.Size = new System.Drawing.Size(88, 19);
			this.liftTrackBar.TabIndex = 15;
			this.liftTrackBar.Value = 3;
			// 
			// kneeBendTrackBar
			// 
			this.kneeBendTrackBar.AutoSize = false;
			this.kneeBendTrackBar.Location = new System.Drawing.Point(808, 136);
			this.kneeBendTrackBar.Maximum = 60;
			this.kneeBendTrackBar.Name = "kneeBendTrackBar";
			this.kneeBendTrackBar.Size = new System.Drawing.Size(88, 19);
			this.kneeBendTrackBar.SmallChange = 3;
			this.kneeBendTrackBar.TabIndex = 16;
			this.kneeBendTrackBar.TickFrequency = 6;
			this.kneeBendTrackBar.Value = 6;
			// 
			// legSwingTrackBar
			// 
			this.legSwingTrackBar.AutoSize = false;
			this.legSwingTrackBar.Location = new System.Drawing.Point(808, 160);
			this.legSwingTrackBar.Minimum = 1;
			this.legSwingTrackBar.Name = "legSwingTrackBar";
			this.legSwingTrackBar.Size = new System.Drawing.Size(88, 19);
			this.legSwingTrackBar.TabIndex = 18;
			this.legSwingTrackBar.Value = 4;
			// 
			// legSwingLabel
			// 
			this.legSwingLabel.Location = new System.Drawing.Point(728, 160);
			this.legSwingLabel.Name = "legSwingLabel";
			this.legSwingLabel.Size = new System.Drawing.Size(72, 23);
			this.legSwingLabel.TabIndex = 17;
			this.legSwingLabel.Text = "Leg Swing";
			// 
			// armBendTrackBar
			// 
			this.armBendTrackBar.AutoSize = false;
			this.armBendTrackBar.Location = new System.Drawing.Point(808, 224);
			this.armBendTrackBar.Maximum = 60;
			this.armBendTrackBar.Name = "armBendTrackBar";
			this.armBendTrackBar.Size = new System.Drawing.Size(88, 19);
			this.armBendTrackBar.SmallChange = 3;
			this.armBendTrackBar.TabIndex = 20;
			this.armBendTrackBar.TickFrequency = 6;
			this.armBendTrackBar.Value = 30;
			// 
			// armBendLabel
			// 
			this.armBendLabel.Location = new System.Drawing.Point(728, 224);
			this.armBendLabel.Name = "armBendLabel";
			this.armBendLabel.Size = new System.Drawing.Size(72, 23);
			this.armBendLabel.TabIndex = 19;
			this.armBendLabel.Text = "Arm Bend";
			// 
			// armLeanTrackBar
			// 
			this.armLeanTrackBar.AutoSize = false;
			this.armLeanTrackBar.Location = new System.Drawing.Point(808, 248);
			this.armLeanTrackBar.Maximum = 20;
			this.armLeanTrackBar.Minimum = -20;
			this.armLeanTrackBar.Name = "armLeanTrackBar";
			this.armLeanTrackBar.Size = new System.Drawing.Size(88, 19);
			this.armLeanTrackBar.SmallChange = 5;
			this.armLeanTrackBar.TabIndex = 22;
			this.armLeanTrackBar.TickFrequency = 5;
			this.armLeanTrackBar.Value = 7;
			// 
			// armLeanLabel
			// 
			this.armLeanLabel.Location = new System.Drawing.Point(728, 248);
			this.armLeanLabel.Name = "armLeanLabel";
			this.armLeanLabel.Size = new System.Drawing.Size(72, 23);
			this.armLeanLabel.TabIndex = 21;
			this.armLeanLabel.Text = "Arm Lean";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.Enabled = false;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Location = new System.Drawing.Point(728, 560);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 23);
			this.okButton.TabIndex = 23;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancel
			// 
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.BackColor = System.Drawing.SystemColors.Control;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancel.Location = new System.Drawing.Point(816, 560);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(80, 23);
			this.cancel.TabIndex = 24;
			this.cancel.Text = "Cancel";
			// 
			// adjustInfoLabel
			// 
			this.adjustInfoLabel.BackColor = System.Drawing.SystemColors.Info;
			this.adjustInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.adjustInfoLabel.Location = new System.Drawing.Point(728, 392);
			this.adjustInfoLabel.Name = "adjustInfoLabel";
			this.adjustInfoLabel.Size = new System.Drawing.Size(168, 40);
			this.adjustInfoLabel.TabIndex = 25;
			this.adjustInfoLabel.Text = "Adjust the options, then click \"Generate\"";
			// 
			// inverseDirectionCheckBox
			// 
			this.inverseDirectionCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.inverseDirectionCheckBox.Location = new System.Drawing.Point(736, 280);
			this.inverseDirectionCheckBox.Name = "inverseDirectionCheckBox";
			this.inverseDirectionCheckBox.Size = new System.Drawing.Size(144, 24);
			this.inverseDirectionCheckBox.TabIndex = 26;
			this.inverseDirectionCheckBox.Text = "Inverse Direction";
			// 
			// followPathCheckBox
			// 
			this.followPathCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.followPathCheckBox.Location = new System.Drawing.Point(736, 304);
			this.followPathCheckBox.Name = "followPathCheckBox";
			this.followPathCheckBox.Size = new System.Drawing.Size(144, 24);
			this.followPathCheckBox.TabIndex = 27;
			this.followPathCheckBox.Text = "Follow Path";
			// 
			// resetDefaultSettingsButton
			// 
			this.resetDefaultSettingsButton.BackColor = System.Drawing.SystemColors.Control;
			this.resetDefaultSettingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.resetDefaultSettingsButton.Location = new System.Drawing.Point(728, 440);
			this.resetDefaultSettingsButton.Name = "resetDefaultSettingsButton";
			this.resetDefaultSettingsButton.Size = new System.Drawing.Size(168, 32);
			this.resetDefaultSettingsButton.TabIndex = 28;
			this.resetDefaultSettingsButton.Text = "Reset Default Settings";
			this.resetDefaultSettingsButton.Click += new System.EventHandler(this.resetDefaultSettingsButton_Click);
			// 
			// WalkForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(906, 590);
			this.Controls.Add(this.resetDefaultSettingsButton);
			this.Controls.Add(this.followPathCheckBox);
			this.Controls.Add(this.inverseDirectionCheckBox);
			this.Controls.Add(this.adjustInfoLabel);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.armLeanTrackBar);
			this.Controls.Add(this.armLeanLabel);
			this.Controls.Add(this.armBendTrackBar);
			this.Controls.Add(this.armBendLabel);
			this.Controls.Add(this.legSwingTrackBar);
			this.Controls.Add(this.legSwingLabel);
			this.Controls.Add(this.kneeBendTrackBar);
			this.Controls.Add(this.frameStepTextBox);
			this.Controls.Add(this.endFrameTextBox);
			this.Controls.Add(this.startFrameTextBox);
			this.Controls.Add(this.optionsLabel);
			this.Controls.Add(this.moveArmsCheckBox);
			this.Controls.Add(this.kneeBendLabel);
			this.Controls.Add(this.frameStepLabel);
			this.Controls.Add(this.regenerateButton);
			this.Controls.Add(this.endFrameLabel);
			this.Controls.Add(this.startFrameLabel);
			this.Controls.Add(this.renderBox);
			this.Controls.Add(this.liftTrackBar);
			this.Controls.Add(this.liftLabel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WalkForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Walk";
			this.Load += new System.EventHandler(this.WalkForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.liftTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.kneeBendTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.legSwingTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.armBendTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.armLeanTrackBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region "Stuff that should be set by the caller!"
		/// <summary>
		/// Only read in WalkForm_Load, where it adds " (TESTING)" to the title.
		/// </summary>
		bool m_testing = false;
		public bool Testing
		{
			get { return m_testing; }
			set { m_testing = value; }
		}

		IxlaNex.StickmanDocument m_originalDoc;
		IxlaNex.StickmanDocument m_doc;
		/// <summary>
		/// The getter returns the caller's document, never the preview copy. Each set makes a new
		/// working copy with Copy, so a null value fails at that call.
		/// </summary>
		public IxlaNex.StickmanDocument Doc
		{
			get { return m_originalDoc; }
			set 
			{ 
				m_originalDoc = value;
				m_doc = m_originalDoc.Copy();
			}
		}
		string m_selectedFigure;
		public string SelectedFigure
		{
			get { return m_selectedFigure; }
			set { m_selectedFigure = value; }
		}
		/// <summary>
		/// Its Matrix is applied on every paint, so it has to be set before the form is first
		/// painted.
		/// </summary>
		MatrixElement m_designCamera;
		public MatrixElement DesignCamera
		{
			get { return m_designCamera; }
			set { m_designCamera = value; }
		}
		#endregion

		/// <summary>
		/// Kept between paints and rebuilt only when the preview box's size no longer matches it.
		/// </summary>
		private Bitmap m_backBuffer;

		/// <summary>
		/// The frame currently shown. It is passed to the draw graph and, divided by 25, to
		/// GDIGraphics.
		/// </summary>
		private float m_time = 0;
		/// <summary>
		/// Environment.TickCount in milliseconds at the start of the current playback loop.
		/// </summary>
		private int m_startTime = 0;
		private int m_startFrame = 0;
		public int StartFrame
		{
			get { return m_startFrame; }
			set { m_startFrame = value; }
		}
		/// <summary>
		/// Stays 0 until Generate succeeds.
		/// </summary>
		private int m_endFrame = 0;

		/// <summary>
		/// These static settings persist across instances. Trackbar settings are stored as the bar
		/// value divided by 10 or 100, and s_frameInterval is the span from start to end, not an
		/// absolute frame.
		/// </summary>
		private static int s_frameInterval = 100;
		private static int s_frameStep = 6;
		private static float s_liftFactor = 0.3f;
		private static float s_kneeBend = 0.06f;
		private static float s_legSwing = 0.4f;
		private static bool s_moveArms = false;
		private static bool s_followPath = false;
		private static float s_armBend = 0.3f;
		private static float s_armLean = 0.07f;
		private static bool s_inverseDirection = false;

		/// <summary>
		/// Draws into the back buffer and then copies it to the screen in one step. The camera
		/// matrix is multiplied onto the transform and the saved transform is restored afterwards,
		/// so the camera is not applied twice on later paints.
		/// </summary>
		private void renderBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(m_backBuffer == null || renderBox.Width != m_backBuffer.Width || renderBox.Height != m_backBuffer.Height) {
				m_backBuffer = new Bitmap(renderBox.Width, renderBox.Height);
			}
			Graphics g = Graphics.FromImage(m_backBuffer);
			g.Clear(Color.White);
			IGraphics gg = new GDIGraphics(g, m_backBuffer, null, 1, m_doc, false, m_time/(float)25, false, new Matrix());
			Matrix savedTransform = gg.GetTransform(this).Clone();
			Matrix cameraMatrix = m_designCamera.Matrix;
			gg.MultiplyTransform(this, cameraMatrix);
			m_doc.DrawOrderGraph.Draw(gg, m_time);
			gg.SetTransform(this, savedTransform);
			e.Graphics.DrawImage(m_backBuffer, 0, 0);
		}

		private WalkAction m_walkAction;
		/// <summary>
		/// Turns elapsed milliseconds into frames at 25 fps, 40 ms per frame. Example: start 10,
		/// end 109 gives numFrames 100, and after 2000 ms timeSinceStart is 50, so frame 60 is
		/// shown. From 100 to 125 frames of elapsed time the last frame is held for one second.
		/// After that the clock restarts from the start frame, and SetFrame runs again on the next
		/// tick.
		/// </summary>
		private void walkTimer_Tick(object sender, System.EventArgs e)
		{
			int startWALKficationFrame = m_startFrame;
			int numFrames = m_endFrame-m_startFrame+1;
			int fps = 25;
			int ticks = Environment.TickCount;
			float timeSinceStart = (float)(ticks-m_startTime) / ((float)1000/(float)fps);
			if(timeSinceStart < numFrames) {
				m_time = (float)Math.Floor((double)startWALKficationFrame + timeSinceStart);
				m_doc.SetFrame(m_time);
			} else if(timeSinceStart > numFrames + fps) {
				m_time = startWALKficationFrame;
				m_startTime = Environment.TickCount;
			}
			renderBox.Refresh();
		}

		/// <summary>
		/// Sets localized texts and then loads the remembered settings. StartFrame must be set
		/// before this runs, because it seeds the start box, the end box and the first frame
		/// painted.
		/// </summary>
		private void WalkForm_Load(object sender, System.EventArgs e)
		{
			this.Text = Language.Stickman.WALK;
			if(m_testing) {
				this.Text += " (TESTING)";
			}

			startFrameLabel.Text = Language.Stickman.START;
			endFrameLabel.Text   = Language.Stickman.END;
			frameStepLabel.Text  = Language.Stickman.FRAME_STEP;
			liftLabel.Text=      Language.Stickman.LIFT;
			kneeBendLabel.Text=  Language.Stickman.KNEE_BEND;
			legSwingLabel.Text=  Language.Stickman.LEG_SWING;
			moveArmsCheckBox.Text= Language.Stickman.MOVE_ARMS;
			armBendLabel.Text=   Language.Stickman.ARM_BEND;
			armLeanLabel.Text=   Language.Stickman.ARM_LEAN;
			regenerateButton.Text=     Language.Stickman.GENERATE;
			adjustInfoLabel.Text=      Language.Stickman.ADJUST_THE_OPTIONS_THEN_CLICK_GENERATE;
			optionsLabel.Text=     Language.Menu.OPTIONS;
			okButton.Text=       Language.Common.OK;
			cancel.Text=         Language.Common.CANCEL;

			RefreshSettings();
			m_time = m_startFrame;

			// if one button is important enough to be flat-style it should at least be made clear that it is the more important one
			StickmanLayout.Colors.SetImportantButton(regenerateButton);
			StickmanLayout.Colors.SetImportantButton(okButton);
		}

		/// <summary>
		/// The end box is the start frame plus the remembered span. Example: start 50 with interval
		/// 100 shows 150. The bar values undo the stored scaling, so 0.3 becomes 3.
		/// </summary>
		private void RefreshSettings()
		{
			startFrameTextBox.Text = m_startFrame.ToString();
			endFrameTextBox.Text = (m_startFrame+s_frameInterval).ToString();
			frameStepTextBox.Text = s_frameStep.ToString();

			liftTrackBar.Value = (int)(s_liftFactor*10);
			kneeBendTrackBar.Value = (int)(s_kneeBend*100);
			legSwingTrackBar.Value = (int)(s_legSwing*10);
			moveArmsCheckBox.Checked = s_moveArms;
			armBendTrackBar.Value = (int)(s_armBend*100);
			armLeanTrackBar.Value = (int)(s_armLean*100);
			inverseDirectionCheckBox.Checked = s_inverseDirection;
			followPathCheckBox.Checked = s_followPath;
		}

		/// <summary>
		/// Checks each field on its own, so every bad box gets its error at once. Parse failures
		/// and range failures both land in the catch blocks. End is compared with start only when
		/// start parsed, so start "abc" with end "5" flags only the start box.
		/// </summary>
		public bool ValidateForm()
		{
			bool valid = true;
			errorProvider.SetError(endFrameTextBox, null);
			errorProvider.SetError(startFrameTextBox, null);

			bool startFrameOk = false;
			int startFrame = 0;
			try {
				startFrame = int.Parse(startFrameTextBox.Text);
				if (startFrame < 0) {
					throw new Exception("Start Frame must must be larger or equal than 0");
				}
				startFrameOk = true;
			}			
			catch {
				errorProvider.SetError(startFrameTextBox, "Start Frame must must be larger or equal than 0");
				valid = false;
			}
			try {
				int endFrame = int.Parse(endFrameTextBox.Text);
				if (startFrameOk && endFrame <= startFrame) {
					throw new Exception("End Frame must be a number larger than Start Frame");
				}
			} 
			catch {
				errorProvider.SetError(endFrameTextBox, "End Frame must be a number larger than Start Frame");
				valid = false;
			}
			try {
				int frameStep = int.Parse(frameStepTextBox.Text);
				if (frameStep <= 0) {
					throw new Exception("Error");
				}
			}
			catch {
				errorProvider.SetError(frameStepTextBox, "Frame Step must be greater than 0");
				valid = false;
			}

			return (valid);
		}
		
		/// <summary>
		/// The int.Parse calls below cannot fail because ValidateForm passed first. Copying the
		/// original again keeps repeated Generate clicks from stacking walks on top of each other.
		/// </summary>
		private void regenerateButton_Click(object sender, System.EventArgs e)
		{
			if (!ValidateForm()) {
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			walkTimer.Enabled = false;
			m_doc = m_originalDoc.Copy();

			int startFrame = int.Parse(startFrameTextBox.Text);
			int endFrame = int.Parse(endFrameTextBox.Text);
			int frameStep = int.Parse(frameStepTextBox.Text);
			float liftFactor = liftTrackBar.Value/10f;
			float kneeBend = kneeBendTrackBar.Value/100f;
			float legSwing = legSwingTrackBar.Value/10f;
			bool moveArms = moveArmsCheckBox.Checked;
			bool followPath = followPathCheckBox.Checked;
			float armBend = armBendTrackBar.Value/100f;
			float armLean = armLeanTrackBar.Value/100f;
			bool inverseDirection = inverseDirectionCheckBox.Checked;
			WalkAction walkAction = new WalkAction(
				m_selectedFigure, 
				liftFactor,
				kneeBend,
				legSwing,
				followPath,
				moveArms,
				armBend,
				armLean,
				startFrame,
				endFrame,
				frameStep,
				inverseDirection);

			// Modifies only the working copy; the caller's document is not touched here.
			walkAction.GenerateWalk(null, m_doc);
			m_walkAction = walkAction;
			// The first timer tick replaces this 0 with a frame counted from startFrame.
			m_time = 0;
			m_startFrame = startFrame;
			m_endFrame = endFrame;
			m_startTime = Environment.TickCount;
			walkTimer.Enabled = true;
			this.Cursor = Cursors.Default;
			okButton.Enabled = true;
			// remember the last settings for the form
			s_frameInterval = endFrame-startFrame;
			s_frameStep = frameStep;
			s_liftFactor = liftFactor;
			s_kneeBend = kneeBend;
			s_legSwing = legSwing;
			s_moveArms = moveArms;
			s_followPath = followPath;
			s_armBend = armBend;
			s_armLean = armLean;
			s_inverseDirection = inverseDirection;
			s_followPath = followPath;
		}

		/// <summary>
		/// Null until Generate succeeds. OK starts disabled and is enabled only after a walk is
		/// generated.
		/// </summary>
		public WalkAction WalkAction
		{
			get { return m_walkAction; }
		}
		
		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Stops the timer so no tick repaints while the form closes.
			walkTimer.Enabled = false;
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Uses the same values as the static field initializers. The start and end boxes are
		/// rebuilt from the current m_startFrame.
		/// </summary>
		private void resetDefaultSettingsButton_Click(object sender, System.EventArgs e)
		{
			s_frameInterval = 100;
			s_frameStep = 6;
			s_liftFactor = 0.3f;
			s_kneeBend = 0.06f;
			s_legSwing = 0.4f;
			s_moveArms = false;
			s_followPath = false;
			s_armBend = 0.3f;
			s_armLean = 0.07f;
			s_inverseDirection = false;
			s_followPath = false;
			RefreshSettings();
		}
	}
}
