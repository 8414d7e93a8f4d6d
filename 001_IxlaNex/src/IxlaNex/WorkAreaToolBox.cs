using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Bar above the work area naming the active tool, with a "How to" button that asks the app to
	/// show the tool's help.
	/// </summary>
	public class WorkAreaToolBox : UserControl
	{
		public event EventHandler HowTo;

		private Label toolNameLabel;
		private Button howToButton;

		public WorkAreaToolBox()
		{
			toolNameLabel = new Label();
			toolNameLabel.Dock = DockStyle.Fill;
			toolNameLabel.TextAlign = ContentAlignment.MiddleLeft;
			toolNameLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);

			howToButton = new Button();
			howToButton.Dock = DockStyle.Right;
			howToButton.Width = 64;
			howToButton.FlatStyle = FlatStyle.Flat;
			howToButton.Text = "How to";
			howToButton.Click += new EventHandler(howToButton_Click);

			this.Controls.Add(toolNameLabel);
			this.Controls.Add(howToButton);
			this.Height = 24;
		}

		public string ToolName
		{
			get { return toolNameLabel.Text; }
			set { toolNameLabel.Text = value; }
		}

		private void howToButton_Click(object sender, EventArgs e)
		{
			if (HowTo != null)
				HowTo(this, new EventArgs());
		}
	}
}
