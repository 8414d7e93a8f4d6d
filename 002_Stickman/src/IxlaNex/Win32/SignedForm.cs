/*
 * Shows the signature image from the per-user Stickman folder, and decides whether this copy
 * counts as signed. The static IsValid check loads signature.png, re-encodes it as PNG bytes and
 * verifies signature.stickman against those bytes, using RSA with SHA-1 and the embedded public
 * key. The form and the check share only the folder and the file names.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxlaNex;

using System.Security.Cryptography;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Summary description for SignedForm.
	/// </summary>
	public class SignedForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox box;
		private System.ComponentModel.Container components = null;

		public SignedForm()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SignedForm));
			this.box = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// box
			// 
			this.box.BackColor = System.Drawing.Color.White;
			this.box.Location = new System.Drawing.Point(8, 8);
			this.box.Name = "box";
			this.box.Size = new System.Drawing.Size(256, 256);
			this.box.TabIndex = 0;
			this.box.TabStop = false;
			// 
			// SignedForm
			// 
			this.ClientSize = new System.Drawing.Size(272, 273);
			this.Controls.Add(this.box);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SignedForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "This is a Signed Copy of Stickman";
			this.Load += new System.EventHandler(this.SignedForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void SignedForm_Load(object sender, EventArgs e)
		{
			string userDir = Utils.StickmanFolder();
		
			string fileName = userDir + "\\signature.png";
			Bitmap bitmap = new Bitmap(fileName);	
			// Copying into a new Bitmap lets the file-backed one be disposed right away, which
			// releases GDI+'s hold on signature.png while the copy stays displayed.
			box.Image = new Bitmap(bitmap);
			bitmap.Dispose();
			bitmap = null;
		}

		/// <summary>
		/// Holds only the modulus and exponent, so this key can verify signatures but not create
		/// them.
		/// </summary>
		private static string m_publicKey = @"<RSAKeyValue><Modulus>8Hb0W5UL6THZpWuDwOglvuW+uH6/mpLSCsppR+6x0x/wpkmSCHtIGnEMRj6pvq7KsOEb2X54IDqMrUK9NXRC8wlRl1OH9aLSMAgre483cVEztamRilqjsG2PbobXWP7SzOVOAVhex4Mp1rX+rcOPNV8Mm5dgiN1ZeTTH6E+MmZE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		
		public static bool IsValid {
			get {
				string userDir = Utils.StickmanFolder();
		
				string keyName = userDir + "\\signature.stickman";
				string fileName = userDir + "\\signature.png";				

				// A missing image means unsigned, so no exception is raised here.
				if (!File.Exists(fileName)) return false;
			
				Bitmap bitmap = new Bitmap(fileName);	
				MemoryStream stream = new MemoryStream();
				// The signature is checked against this re-encoded PNG output, not the raw file
				// bytes, so it must match what Save produces.
				bitmap.Save(stream, ImageFormat.Png);
				byte[] data = stream.ToArray();
				SHA1Managed hash = new SHA1Managed();
				bitmap.Dispose();
				bitmap = null;
				stream.Close();

				if (!File.Exists(keyName)) return false;

				
				FileStream oldFile = new FileStream(keyName, FileMode.Open);
				byte[] oldFileBytes = new byte[oldFile.Length];
				oldFile.Read(oldFileBytes, 0, oldFileBytes.Length);
				oldFile.Close();

				//Create CSP
				RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
                provider.FromXmlString(m_publicKey);

				//Read bytes from file
                FileStream inputFile = new FileStream(keyName, FileMode.OpenOrCreate);
                byte[] signature = new byte[inputFile.Length];
                inputFile.Read(signature, 0, signature.Length);
                inputFile.Close();				

				// The copy is valid only if the signature verifies and SetDate reports it is not
				// installing.
				return provider.VerifyData(data, hash, signature) && !global::SetDate.IsInstalling;
			}
		}
	}
}
