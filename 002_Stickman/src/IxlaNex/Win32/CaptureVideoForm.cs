/*
 * Shows a live webcam preview and, between Record and Stop, also writes each frame to an AVI file.
 * Frames arrive on the camera's thread. Camera_OnImageCaptured passes each one to the form's
 * thread with BeginInvoke, where ShowFrame adds it to m_writer when recording and then shows it.
 * m_writer is non-null only between a successful Record and either Stop or closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AviFile;
using TouchlessLib;
using WebCamLib;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Shows the webcam picture and records it into an AVI file between Record and Stop.
	/// </summary>
	public class CaptureVideoForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed to both the camera helper and the AVI writer, so the file's frame rate matches
		/// the rate asked of the camera.
		/// </summary>
		private const int FramesPerSecond = 15;

		private System.Windows.Forms.PictureBox previewBox;
		private System.Windows.Forms.Button recordButton;
		private System.Windows.Forms.Button stopButton;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.ComponentModel.Container components = null;

		private CameraHelper m_helper;
		private AviWriter m_writer;

		private delegate void ShowFrameHandler(Bitmap frame);

		public CaptureVideoForm()
		{
			InitializeComponent();
			Icon = AppIcon.StickmanIcon;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				StopCamera();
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
			this.previewBox = new System.Windows.Forms.PictureBox();
			this.recordButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// previewBox
			// 
			this.previewBox.BackColor = System.Drawing.Color.Black;
			this.previewBox.Location = new System.Drawing.Point(8, 8);
			this.previewBox.Name = "previewBox";
			this.previewBox.Size = new System.Drawing.Size(320, 240);
			this.previewBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.previewBox.TabIndex = 0;
			this.previewBox.TabStop = false;
			// 
			// recordButton
			// 
			this.recordButton.Location = new System.Drawing.Point(8, 256);
			this.recordButton.Name = "recordButton";
			this.recordButton.Size = new System.Drawing.Size(96, 23);
			this.recordButton.TabIndex = 1;
			this.recordButton.Text = "Record...";
			this.recordButton.Click += new System.EventHandler(this.recordButton_Click);
			// 
			// stopButton
			// 
			this.stopButton.Enabled = false;
			this.stopButton.Location = new System.Drawing.Point(112, 256);
			this.stopButton.Name = "stopButton";
			this.stopButton.Size = new System.Drawing.Size(96, 23);
			this.stopButton.TabIndex = 2;
			this.stopButton.Text = "Stop";
			this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "avi";
			this.saveFileDialog.Filter = "AVI files (*.avi)|*.avi";
			// 
			// CaptureVideoForm
			// 
			this.ClientSize = new System.Drawing.Size(336, 287);
			this.Controls.Add(this.previewBox);
			this.Controls.Add(this.recordButton);
			this.Controls.Add(this.stopButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "CaptureVideoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Capture Video";
			this.Load += new System.EventHandler(this.CaptureVideoForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CaptureVideoForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		private void CaptureVideoForm_Load(object sender, EventArgs e)
		{
			try
			{
				// If the camera cannot be opened, m_helper stays null, the error is shown, and the
				// form stays open with no frames.
				m_helper = new CameraHelper(FramesPerSecond);
				m_helper.Camera.OnImageCaptured += new Camera.CameraEventHandler(Camera_OnImageCaptured);
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Frames come from the capture thread; they are shown and written on the form's thread.
		/// </summary>
		private void Camera_OnImageCaptured(object sender, CameraEventArgs e)
		{
			// Each bitmap is either handed on to ShowFrame or disposed here. A frame that arrives
			// before the handle exists, or after disposal, is dropped.
			if (!IsHandleCreated || IsDisposed)
			{
				e.Image.Dispose();
				return;
			}
			try
			{
				BeginInvoke(new ShowFrameHandler(ShowFrame), new object[] { e.Image });
			}
			catch (InvalidOperationException)
			{
				// BeginInvoke can still throw InvalidOperationException if the handle goes away
				// after the check above, so the frame is disposed instead.
				e.Image.Dispose();
			}
		}

		private void ShowFrame(Bitmap frame)
		{
			if (IsDisposed)
			{
				frame.Dispose();
				return;
			}
			if (m_writer != null)
				m_writer.AddFrame(frame);
			// The previous bitmap is disposed only after the PictureBox has switched to the new
			// one.
			Image old = previewBox.Image;
			previewBox.Image = frame;
			if (old != null)
				old.Dispose();
		}

		private void recordButton_Click(object sender, EventArgs e)
		{
			if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
				return;
			try
			{
				AviWriter writer = new AviWriter();
				writer.Open(saveFileDialog.FileName, FramesPerSecond, false, this);
				// Set only after Open succeeds, so a failed open leaves recording off and the
				// buttons unchanged.
				m_writer = writer;
				recordButton.Enabled = false;
				stopButton.Enabled = true;
			}
			catch (Exception err)
			{
				MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			StopRecording();
		}

		private void StopRecording()
		{
			if (m_writer != null)
				m_writer.Close();
			m_writer = null;
			recordButton.Enabled = true;
			stopButton.Enabled = false;
		}

		private void StopCamera()
		{
			if (m_helper != null)
				m_helper.Dispose();
			m_helper = null;
		}

		private void CaptureVideoForm_Closing(object sender, CancelEventArgs e)
		{
			// The camera stops before the writer closes. Frames still queued by BeginInvoke then
			// find m_writer null and only update the preview.
			StopCamera();
			StopRecording();
		}
	}
}
