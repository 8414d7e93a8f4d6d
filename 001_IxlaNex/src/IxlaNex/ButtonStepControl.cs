using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Single-button wizard step. The button fills the control and shows the text set through
	/// ButtonText.
	/// </summary>
	public class ButtonStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button button;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ButtonStepControl()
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
			this.button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button
			// 
			this.button.BackColor = System.Drawing.SystemColors.Control;
			this.button.Dock = System.Windows.Forms.DockStyle.Fill;
			this.button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button.Location = new System.Drawing.Point(0, 0);
			this.button.Name = "button";
			this.button.Size = new System.Drawing.Size(150, 150);
			this.button.TabIndex = 0;
			this.button.Text = "[Title]";
			this.button.Click += new System.EventHandler(this.button_Click);
			// 
			// ButtonStepControl
			// 
			this.Controls.Add(this.button);
			this.Name = "ButtonStepControl";
			this.ResumeLayout(false);

		}
		#endregion

		private void button_Click(object sender, System.EventArgs e)
		{
			if(_buttonClicked != null)
			{
				_buttonClicked(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Handlers are kept in this field so button_Click can skip raising the event when none are
		/// attached.
		/// </summary>
		private EventHandler _buttonClicked;
		public event EventHandler ButtonClicked
		{
			add { _buttonClicked = (EventHandler) Delegate.Combine(_buttonClicked, value); }
			remove { _buttonClicked = (EventHandler) Delegate.Remove(_buttonClicked, value); }
		}

		public string ButtonText
		{
			get { return button.Text; }
			set { button.Text = value; }
		}
	}
}
