/*
 * Renders the document's current frame once, when the form loads, into a fixed 720x576 bitmap
 * through the camera matrix the caller set. It shows the picture at half size and lets the user
 * save it as PNG, JPEG or BMP or copy it to the clipboard. StickmanDocument and CameraTransform
 * must be set before the form is shown, because the picture is taken only in Load. With no
 * document, no picture exists and Save and Copy do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Takes a picture of the animation's present frame as the camera shows it (720x576, the
	/// size the cameras frame), and saves it to a file or copies it to the clipboard.
	/// </summary>
	public class SnapshotForm : System.Windows.Forms.Form
	{
		private const int WIDTH = 720;
		private const int HEIGHT = 576;

		private StickmanDocument m_doc;
		private Matrix m_camera = new Matrix();
		private Bitmap m_picture;
		private PictureBox m_preview = new PictureBox();
		private Button m_saveButton = new Button();
		private Button m_copyButton = new Button();
		private Button m_closeButton = new Button();

		public SnapshotForm()
		{
			Text = "Snapshot";
			// Half of 720x576 gives a 360x288 box, and Zoom keeps the frame's aspect ratio inside
			// it.
			m_preview.SetBounds(8, 8, WIDTH / 2, HEIGHT / 2);
			m_preview.SizeMode = PictureBoxSizeMode.Zoom;
			m_preview.BorderStyle = BorderStyle.FixedSingle;
			m_saveButton.Text = "Save...";
			m_copyButton.Text = "Copy";
			m_closeButton.Text = "Close";
			m_closeButton.DialogResult = DialogResult.Cancel;
			m_saveButton.SetBounds(8, m_preview.Bottom + 8, 80, 24);
			m_copyButton.SetBounds(94, m_preview.Bottom + 8, 80, 24);
			m_closeButton.SetBounds(m_preview.Right - 80, m_preview.Bottom + 8, 80, 24);
			m_saveButton.Click += new EventHandler(m_saveButton_Click);
			m_copyButton.Click += new EventHandler(m_copyButton_Click);
			Controls.AddRange(new Control[] { m_preview, m_saveButton, m_copyButton, m_closeButton });
			CancelButton = m_closeButton;
			// The client area is sized from the preview and the button row below it, with an
			// 8-pixel margin.
			ClientSize = new Size(m_preview.Right + 8, m_closeButton.Bottom + 8);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Load += new EventHandler(SnapshotForm_Load);
		}

		public StickmanDocument StickmanDocument
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		public Matrix CameraTransform
		{
			get { return m_camera; }
			// The matrix is cloned, so later changes the caller makes to its own matrix do not
			// move the snapshot.
			set { m_camera = value.Clone(); }
		}

		/// <summary>
		/// Draws the frame the document's time server stands at, on white.
		/// </summary>
		private Bitmap TakePicture()
		{
			Bitmap picture = new Bitmap(WIDTH, HEIGHT, PixelFormat.Format32bppArgb);
			// The time is in seconds and 25 frames per second are assumed here: 2.4 s gives frame
			// 60, and frame / 25 below turns it back into 2.4 s for the graphics object.
			float frame = (float)(m_doc.TimeServer.Time * 25);
			using (Graphics g = Graphics.FromImage(picture))
			{
				g.Clear(Color.White);
				GDIGraphics graphics = new GDIGraphics(g, picture, null, 1, null, true, frame / 25, true, new Matrix());
				m_doc.Render(graphics, m_camera, frame);
			}
			return picture;
		}

		private void SnapshotForm_Load(object sender, EventArgs e)
		{
			if (m_doc == null)
				return;
			m_picture = TakePicture();
			m_preview.Image = m_picture;
		}

		private void m_saveButton_Click(object sender, EventArgs e)
		{
			if (m_picture == null)
				return;
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = "PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp";
			if (dialog.ShowDialog() != DialogResult.OK)
				return;
			ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp };
			// FilterIndex counts from 1, so 1 (PNG) picks formats[0], and Math.Max stops a 0 from
			// indexing -1. The format follows the chosen filter, not the typed file extension.
			m_picture.Save(dialog.FileName, formats[Math.Max(0, dialog.FilterIndex - 1)]);
		}

		private void m_copyButton_Click(object sender, EventArgs e)
		{
			if (m_picture != null)
				Clipboard.SetImage(m_picture);
		}
	}
}
