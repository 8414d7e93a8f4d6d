/*
 * Collects a border width and an absolute flag as one step of a multi-step panel. Each text change
 * re-parses the box as a float, turning it red and disabling Next when parsing fails. Next copies
 * both values into static fields before raising NextClicked, and Load copies them back, so every
 * new instance opens with the last values confirmed with Next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public class BorderWidthStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label borderWidthLabel;
		private System.Windows.Forms.TextBox borderWidthTextBox;
		private System.Windows.Forms.CheckBox absoluteCheckBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Last successfully parsed width; a failed parse leaves the previous value here.
		/// </summary>
		private float m_width = 2;
		/// <summary>
		/// Shared by all instances, written only on Next and read only on Load.
		/// </summary>
		private static bool s_absolute = false;
		private static float s_width = 2;

		public BorderWidthStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.borderWidthLabel = new System.Windows.Forms.Label();
			this.nextButton = new System.Windows.Forms.Button();
			this.borderWidthTextBox = new System.Windows.Forms.TextBox();
			this.absoluteCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// borderWidthLabel
			// 
			this.borderWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.borderWidthLabel.Location = new System.Drawing.Point(0, 0);
			this.borderWidthLabel.Name = "borderWidthLabel";
			this.borderWidthLabel.Size = new System.Drawing.Size(152, 23);
			this.borderWidthLabel.TabIndex = 0;
			this.borderWidthLabel.Text = "Border Width";
			// 
			// nextButton
			// 
			this.nextButton.BackColor = System.Drawing.SystemColors.Control;
			this.nextButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.nextButton.Location = new System.Drawing.Point(0, 118);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(150, 32);
			this.nextButton.TabIndex = 4;
			this.nextButton.Text = "Next";
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// borderWidthTextBox
			// 
			this.borderWidthTextBox.Location = new System.Drawing.Point(8, 24);
			this.borderWidthTextBox.Name = "borderWidthTextBox";
			this.borderWidthTextBox.Size = new System.Drawing.Size(120, 20);
			this.borderWidthTextBox.TabIndex = 5;
			this.borderWidthTextBox.Text = "3";
			this.borderWidthTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.borderWidthTextBox.TextChanged += new System.EventHandler(this.borderWidthTextBox_TextChanged);
			// 
			// absoluteCheckBox
			// 
			this.absoluteCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.absoluteCheckBox.Location = new System.Drawing.Point(24, 48);
			this.absoluteCheckBox.Name = "absoluteCheckBox";
			this.absoluteCheckBox.Size = new System.Drawing.Size(112, 24);
			this.absoluteCheckBox.TabIndex = 6;
			this.absoluteCheckBox.Text = "Absolute";
			// 
			// BorderWidthStepControl
			// 
			this.Controls.Add(this.absoluteCheckBox);
			this.Controls.Add(this.borderWidthTextBox);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.borderWidthLabel);
			this.Name = "BorderWidthStepControl";
			this.Load += new System.EventHandler(this.BorderWidthStepControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void nextButton_Click(object sender, System.EventArgs e)
		{
			// The statics are written before the event is raised, so handlers run with the
			// confirmed values already stored.
			s_absolute = absoluteCheckBox.Checked;
			s_width = m_width;
			if(_nextClicked != null)
			{
				_nextClicked(this, new System.EventArgs());
			}
		}

		private EventHandler _nextClicked;
		public event EventHandler NextClicked
		{
			add { _nextClicked = (EventHandler) Delegate.Combine(_nextClicked, value); }
			remove { _nextClicked = (EventHandler) Delegate.Remove(_nextClicked, value); }
		}

		private void BorderWidthStepControl_Load(object sender, System.EventArgs e)
		{
			m_width = s_width;
			absoluteCheckBox.Checked = s_absolute;
			// Assigning Text raises TextChanged, which re-parses the width and resets the box
			// colour and the Next button.
			borderWidthTextBox.Text = m_width.ToString();
			borderWidthLabel.Text = Language.Quarino.BORDER_WIDTH;
			absoluteCheckBox.Text = Language.Quarino.ABSOLUTE;
		}

		private void borderWidthTextBox_TextChanged(object sender, System.EventArgs e)
		{
			ValidateForm();
		}

		private void ValidateForm()
		{
			try
			{
				// Empty or non-numeric text throws here and lands in the catch block; parsing
				// follows the current culture.
				m_width = float.Parse(borderWidthTextBox.Text);
				borderWidthTextBox.BackColor = Color.White;
				nextButton.Enabled = true;
			}
			catch
			{
				borderWidthTextBox.BackColor = Color.Red;
				nextButton.Enabled = false;
			}
		}

		/// <summary>
		/// Reads the live check box, not the stored static value.
		/// </summary>
		public bool Absolute
		{
			get	{ return absoluteCheckBox.Checked; }
		}

		public float BorderWidth
		{
			get	{ return m_width; }
			set	{ m_width = value; }		
		}

		public string NextButtonText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}
	}
}
