using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

namespace MovieEditor
{
	/// <summary>
	/// A small window without buttons that tells the user a movie is being rendered; the movie
	/// editor shows it while it renders and closes it afterwards.
	/// </summary>
	public class RenderingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label renderingLabel;

		public RenderingForm()
		{
			InitializeComponent();
			renderingLabel.Text = Language.Stickman.RENDERING + "...";
		}

		private void InitializeComponent()
		{
			this.renderingLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// renderingLabel
			// 
			this.renderingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.renderingLabel.Name = "renderingLabel";
			this.renderingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// RenderingForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 64);
			this.ControlBox = false;
			this.Controls.Add(this.renderingLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "RenderingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Movie Editor";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
