/*
 * Displays settable help text in a group box titled with the localized help caption. The box and
 * label are anchored on all four sides, so they stretch with the control.
 */
using System;
using System.Windows.Forms;

using IxlaNex;

namespace IxlaNex
{
	public class HelpStepControl : UserControl
	{
		private GroupBox helpGroupBox;
		private Label helpLabel;

		private System.ComponentModel.Container components = null;

		public HelpStepControl()
		{
			InitializeComponent();
			helpGroupBox.Text = Language.Menu.HELP;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.helpGroupBox = new System.Windows.Forms.GroupBox();
            this.helpLabel = new System.Windows.Forms.Label();
            this.helpGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // helpGroupBox
            // 
            this.helpGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.helpGroupBox.Controls.Add(this.helpLabel);
            this.helpGroupBox.Location = new System.Drawing.Point(0, 0);
            this.helpGroupBox.Name = "helpGroupBox";
            this.helpGroupBox.Size = new System.Drawing.Size(150, 150);
            this.helpGroupBox.TabIndex = 0;
            this.helpGroupBox.TabStop = false;
            this.helpGroupBox.Text = "Help";
            // 
            // helpLabel
            // 
            this.helpLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.helpLabel.Location = new System.Drawing.Point(8, 16);
            this.helpLabel.Name = "helpLabel";
            this.helpLabel.Size = new System.Drawing.Size(136, 128);
            this.helpLabel.TabIndex = 0;
            // 
            // HelpStepControl
            // 
            this.Controls.Add(this.helpGroupBox);
            this.Name = "HelpStepControl";
            this.helpGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// The text is read from and written to the label directly; no separate copy is kept.
		/// </summary>
		public String HelpText
		{
			get { return helpLabel.Text; }
			set { helpLabel.Text = value; }
		}
	}
}
