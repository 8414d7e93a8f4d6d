/*
 * A step control that lets the user pick a file, shows a scaled preview when the file is a picture
 * and raises NextClicked as soon as a file is accepted. Filter sets the dialog's choices before
 * the button is used. SelectedFile holds the chosen path for the subscriber to read when
 * NextClicked fires.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for SelectFileStepControl.
	/// </summary>
	public class SelectFileStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label selectFileLabel;
		/// <summary>
		/// The default filter offers every file; OpenFileQuarinoAction replaces it with picture
		/// patterns.
		/// </summary>
		private string m_filter = "All Files (*.*)|*.*";

		private System.Windows.Forms.Label fileNameLabel;
		private System.Windows.Forms.Button openFileButton;

		private string m_selectedFile;

		private System.Windows.Forms.PictureBox previewBox;

		/// <summary>
		/// A scaled copy drawn by previewBox_Paint; it is set only when a picture loads and stays
		/// null until then.
		/// </summary>
		private Bitmap m_previewBitmap;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public SelectFileStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			selectFileLabel.Text = Language.Quarino.SELECT_FILE;
			openFileButton.Text = Language.Menu.OPEN + "...";
		}

		~SelectFileStepControl() 
		{
			previewBox.Image = null;
		}

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.selectFileLabel = new System.Windows.Forms.Label();
			this.openFileButton = new System.Windows.Forms.Button();
			this.fileNameLabel = new System.Windows.Forms.Label();
			this.previewBox = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// selectFileLabel
			// 
			this.selectFileLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectFileLabel.Location = new System.Drawing.Point(0, 0);
			this.selectFileLabel.Name = "selectFileLabel";
			this.selectFileLabel.Size = new System.Drawing.Size(136, 23);
			this.selectFileLabel.TabIndex = 0;
			this.selectFileLabel.Text = "Select File";
			// 
			// openFileButton
			// 
			this.openFileButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.openFileButton.BackColor = System.Drawing.SystemColors.Control;
			this.openFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.openFileButton.Location = new System.Drawing.Point(8, 48);
			this.openFileButton.Name = "openFileButton";
			this.openFileButton.Size = new System.Drawing.Size(122, 23);
			this.openFileButton.TabIndex = 1;
			this.openFileButton.Text = "Open...";
			
			this.openFileButton.Click += new System.EventHandler(this.openFileButton_Click);
			
			// 
			// fileNameLabel
			// 
			this.fileNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.fileNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.fileNameLabel.Location = new System.Drawing.Point(8, 24);
			this.fileNameLabel.Name = "fileNameLabel";
			this.fileNameLabel.Size = new System.Drawing.Size(122, 23);
			this.fileNameLabel.TabIndex = 2;
			// 
			// previewBox
			// 
			this.previewBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.previewBox.Location = new System.Drawing.Point(8, 72);
			this.previewBox.Name = "previewBox";
			this.previewBox.Size = new System.Drawing.Size(120, 72);
			this.previewBox.TabIndex = 3;
			this.previewBox.TabStop = false;
			this.previewBox.Paint += new System.Windows.Forms.PaintEventHandler(this.previewBox_Paint);
			
			// 
			// SelectFileStepControl
			// 
			this.Controls.Add(this.previewBox);
			this.Controls.Add(this.fileNameLabel);
			this.Controls.Add(this.openFileButton);
			this.Controls.Add(this.selectFileLabel);
			this.Name = "SelectFileStepControl";
			this.Size = new System.Drawing.Size(136, 144);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The backing delegate for NextClicked; it stays null until a handler subscribes, which is
		/// why it is checked for null before it is raised.
		/// </summary>
		private EventHandler OnNextClicked;

		public event EventHandler NextClicked
		{
			add 
			{
				OnNextClicked += value;
			}
			remove 
			{
				OnNextClicked -= value;
			}
		}

		private void openFileButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = m_filter;
			// A cancelled dialog changes nothing and raises no event.
			if (openFileDialog.ShowDialog() == DialogResult.OK) 
			{
				previewBox.Image = null;
				m_selectedFile = openFileDialog.FileName;
				// The extension test ignores case, so 'PHOTO.JPG' also gets a preview; other files
				// still become the selection, just without a preview.
				string selectedFileLower = m_selectedFile.ToLower();
				if (selectedFileLower.EndsWith(".jpg") || 
					selectedFileLower.EndsWith(".jpeg") ||
					selectedFileLower.EndsWith(".gif") || 
					selectedFileLower.EndsWith(".png") || 
					selectedFileLower.EndsWith(".tif") ||
					selectedFileLower.EndsWith(".tiff") ||
					selectedFileLower.EndsWith(".bmp")) 
				{
					// A file that fails to load as a picture is not treated as an error here; it
					// is still selected and NextClicked still fires.
					try 
					{
						Bitmap bitmap = new Bitmap(m_selectedFile);
						bitmap.SetResolution(96, 96);
						// The preview is twice the fitted size in each direction: a 120 x 60
						// rectangle gives a 240 x 120 bitmap.
						RectangleF rect = Utils.ComputeRenderRect(bitmap.Width, bitmap.Height, previewBox.Width, previewBox.Height);
						m_previewBitmap = new Bitmap(bitmap, ((int)rect.Width) * 2, ((int)rect.Height) * 2);
						bitmap.Dispose();
						bitmap = null;
						previewBox.Refresh();
					} 
					catch 
					{
						// do nothing
					}
				} 
				fileNameLabel.Text = System.IO.Path.GetFileName(m_selectedFile);
				// Choosing a file is itself the next step; there is no separate button.
				if (OnNextClicked != null) 
				{
					OnNextClicked(this, new EventArgs());
				}
			}
		}

		private void previewBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Nothing is drawn until a preview exists; the helper's steps are called in their
			// numbered order.
			if (m_previewBitmap != null) 
			{
				RenderPictureHelper b = new RenderPictureHelper();
				b.Step1_SetPicture(m_previewBitmap);
				b.Step2_SetControl(previewBox);
				b.Step3_SetOutput(e.Graphics, false);
				b.Step4_SetUseCurrentBackColor();
				b.Step5_Render();
			}	
		}

		#region Properties
		public string Filter
		{
			get
			{
				return m_filter;
			}
			set
			{
				m_filter = value;
			}
		}

		public string SelectedFile
		{
			get
			{
				return m_selectedFile;
			}
		}
		#endregion
	}
}
