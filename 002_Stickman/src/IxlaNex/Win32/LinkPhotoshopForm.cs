using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// A tool window beside the animation editor that hands the present frame to an image editor
	/// (Photoshop, GIMP): it saves the frame as a PNG file named after the frame in the chosen
	/// folder and opens it with the program the system links to PNG files. The title follows the
	/// editor's frame.
	/// </summary>
	public class LinkPhotoshopForm : System.Windows.Forms.Form
	{
		private const int WIDTH = 720;
		private const int HEIGHT = 576;

		private IStickman m_app;
		private TextBox m_folder = new TextBox();
		private Button m_browseButton = new Button();
		private Button m_exportButton = new Button();

		public LinkPhotoshopForm()
		{
			m_folder.SetBounds(8, 8, 260, 22);
			m_folder.Text = Path.Combine(UserDirectory.UserDirectoryFolder(), "frames");
			m_browseButton.SetBounds(274, 7, 80, 24);
			m_browseButton.Text = "Browse...";
			m_browseButton.Click += new EventHandler(m_browseButton_Click);
			m_exportButton.SetBounds(8, 38, 346, 24);
			m_exportButton.Text = "Open Frame in Image Editor";
			m_exportButton.Click += new EventHandler(m_exportButton_Click);
			Controls.AddRange(new Control[] { m_folder, m_browseButton, m_exportButton });
			ClientSize = new Size(362, 70);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			Text = "Link Photoshop/GIMP";
		}

		public IStickman App
		{
			get { return m_app; }
			set
			{
				m_app = value;
				RefreshTitle();
			}
		}

		/// <summary>
		/// Shows the editor's present frame in the title.
		/// </summary>
		public void RefreshTitle()
		{
			Text = m_app == null ? "Link Photoshop/GIMP" : "Link Photoshop/GIMP - Frame " + m_app.SelectedFrame;
		}

		/// <summary>
		/// The file the present frame is saved to.
		/// </summary>
		private string FrameFile
		{
			get { return Path.Combine(m_folder.Text, "frame" + m_app.SelectedFrame.ToString("00000") + ".png"); }
		}

		private void SaveFrame(string file)
		{
			int frame = m_app.SelectedFrame;
			using (Bitmap picture = new Bitmap(WIDTH, HEIGHT, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(picture))
				{
					g.Clear(Color.Transparent);
					GDIGraphics graphics = new GDIGraphics(g, picture, null, 1, null, true, frame / 25f, true, new Matrix());
					m_app.StickmanDocument.Render(graphics, m_app.CurrentCamera(frame), frame);
				}
				picture.Save(file, ImageFormat.Png);
			}
		}

		private void m_exportButton_Click(object sender, EventArgs e)
		{
			if (m_app == null)
				return;
			try
			{
				Directory.CreateDirectory(m_folder.Text);
				string file = FrameFile;
				SaveFrame(file);
				Process.Start(file);
			}
			catch (Exception error)
			{
				MessageBox.Show(error.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void m_browseButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = m_folder.Text;
			if (dialog.ShowDialog() == DialogResult.OK)
				m_folder.Text = dialog.SelectedPath;
		}
	}
}
