/*
 * Downloads an update archive as soon as the form loads, and does all the work on the UI thread
 * inside the Load handler. The URL comes from the base64, UTF-8 MainModule.UpdateUrl. The data is
 * read in 1 KB chunks into a zip file on the desktop, and each chunk updates a kilobyte counter
 * and pumps messages. A failed download deletes the partial file. The form then reports the
 * result, opens the desktop folder on success and closes itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IxlaNex;
using IxlaNex.Win32;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace Stickman
{
	/// <summary>
	/// Summary description for UpdateForm.
	/// </summary>
	public class UpdateForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Label bytesLabel;
		internal System.Windows.Forms.Label Label2;
		private System.ComponentModel.IContainer components = null;

		public UpdateForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Load += new EventHandler(UpdateForm_Load);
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UpdateForm));
            this.Label1 = new System.Windows.Forms.Label();
            this.bytesLabel = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(16, 16);
            this.Label1.Name = "Label1";
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Downloading";
            // 
            // bytesLabel
            // 
            this.bytesLabel.BackColor = System.Drawing.Color.White;
            this.bytesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bytesLabel.Location = new System.Drawing.Point(120, 16);
            this.bytesLabel.Name = "bytesLabel";
            this.bytesLabel.Size = new System.Drawing.Size(56, 23);
            this.bytesLabel.TabIndex = 1;
            this.bytesLabel.Text = "0";
            this.bytesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(184, 16);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(32, 23);
            this.Label2.TabIndex = 2;
            this.Label2.Text = "kB";
            // 
            // UpdateForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(218, 54);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.bytesLabel);
            this.Controls.Add(this.Label1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Stickman Update";
            this.ResumeLayout(false);

		}
		#endregion

		private void UpdateForm_Load(object sender, EventArgs e)
		{
			this.Text = Language.Update.STICKMAN_UPDATE;
            Label1.Text = Language.Update.DOWNLOADING;

            // Makes the form visible before the long download blocks inside Load, so the counter
            // can be seen.
            this.Visible = true;

            WebFile webFile = null;

			FileStream fileStream = null;

			string installFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

			string fileName = "Stickman4.zip";
			string filePath = installFolder + @"\" + fileName;

            Exception exception = null;
            bool completed = true;
			try
			{
    
				// File.Delete does not throw for a missing file; this clears an earlier copy so
				// that an old file is not reported as the new one.
				File.Delete(filePath);

                webFile = new WebFile(Encoding.UTF8.GetString(System.Convert.FromBase64String(MainModule.UpdateUrl)));

				fileStream = new FileStream(filePath, FileMode.Create);

				Stream stream = webFile.GetStream();


				int byteCount = 0;

				// The buffer has 1025 bytes but at most 1024 are read per call.
				byte[] buffer = new byte[1025];


				while (stream != null)
				{

					int bytesRead = stream.Read(buffer, 0, 1024);

					// Writing zero bytes on the final read is harmless, so the write comes before
					// the end-of-stream check.
					fileStream.Write(buffer, 0, bytesRead);

					if (bytesRead == 0)
					{
						break;
					}

					byteCount += bytesRead;

					// show process
					bytesLabel.Text = ((int)(byteCount / 1024f)).ToString();

					this.Refresh();

                    // Because the loop runs on the UI thread, pumping messages here keeps the form
                    // responsive; the 10 ms sleep paces each chunk.
                    Application.DoEvents();

                    System.Threading.Thread.Sleep(10);
				}
			}

            catch (Exception exc)
            {
                // Kept so the error message can be shown after cleanup, and marks the download as
                // incomplete.
                exception = exc;
                completed = false;
            }
            finally
            {
                if (fileStream != null)
                {
                    try
                    {
                        fileStream.Close();
                    }
                    catch 
                    {
                    }
                }

                if (webFile != null)
                {
                    try
                    {
                        // Close errors are swallowed so that cleanup cannot replace the download
                        // exception.
                        webFile.GetStream().Close();
                    }
                    catch 
                    {
                    }
                }
                

            }

			// broken download
			if (!completed && File.Exists(filePath))
				File.Delete(filePath);

			if (File.Exists(filePath))
			{
                MessageBox.Show(Language.Update.LATEST_VERSION_IS_ON_YOUR_DESKTOP + ": " + fileName, Language.Update.UPDATE, MessageBoxButtons.OK, MessageBoxIcon.Information);

				try
				{
					Process.Start(installFolder);
				}
				catch 
				{
				}
			}
			else
				MessageBox.Show(exception.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);

			// The form closes itself at the end of its own Load handler once the user has
			// dismissed the result message.
			this.Close();
		}
	}
}
