/*
 * Lets the user pick UNPARENT or HIDE before a clear. The choice is kept in a static field shared
 * by all instances: Next saves it before raising NextClicked, and Load restores it, so each new
 * step opens with the last confirmed choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public class ClearTypeStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label clearTypeLabel;
		private System.Windows.Forms.RadioButton unparentRadioButton;
		private System.Windows.Forms.RadioButton hideRadioButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public enum CLEAR_TYPE {UNPARENT, HIDE};
		/// <summary>
		/// Starts as UNPARENT, matching the designer's default radio button.
		/// </summary>
		private static CLEAR_TYPE s_clearType = CLEAR_TYPE.UNPARENT;

		public ClearTypeStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent because the controls only exist from then on; a
			// caller setting NextButtonText later replaces the text set here.
			clearTypeLabel.Text = Language.Quarino.CLEAR_TYPE;
			unparentRadioButton.Text = Language.Quarino.UNPARENT;
			hideRadioButton.Text = Language.Quarino.HIDE;
			nextButton.Text = Language.Quarino.NEXT;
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
			this.clearTypeLabel = new System.Windows.Forms.Label();
			this.unparentRadioButton = new System.Windows.Forms.RadioButton();
			this.hideRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// clearTypeLabel
			// 
			this.clearTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.clearTypeLabel.Location = new System.Drawing.Point(0, 0);
			this.clearTypeLabel.Name = "clearTypeLabel";
			this.clearTypeLabel.Size = new System.Drawing.Size(152, 23);
			this.clearTypeLabel.TabIndex = 0;
			this.clearTypeLabel.Text = "Clear Type";
			// 
			// unparentRadioButton
			// 
			this.unparentRadioButton.Checked = true;
			this.unparentRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.unparentRadioButton.Location = new System.Drawing.Point(8, 16);
			this.unparentRadioButton.Name = "unparentRadioButton";
			this.unparentRadioButton.Size = new System.Drawing.Size(136, 32);
			this.unparentRadioButton.TabIndex = 1;
			this.unparentRadioButton.TabStop = true;
			this.unparentRadioButton.Text = "Unparent";
			// 
			// hideRadioButton
			// 
			this.hideRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.hideRadioButton.Location = new System.Drawing.Point(8, 48);
			this.hideRadioButton.Name = "hideRadioButton";
			this.hideRadioButton.Size = new System.Drawing.Size(136, 16);
			this.hideRadioButton.TabIndex = 2;
			this.hideRadioButton.Text = "Hide";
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
			// ClearTypeStepControl
			// 
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.hideRadioButton);
			this.Controls.Add(this.unparentRadioButton);
			this.Controls.Add(this.clearTypeLabel);
			this.Name = "ClearTypeStepControl";
			this.Load += new System.EventHandler(this.AttachTypeStepControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void nextButton_Click(object sender, System.EventArgs e)
		{
			// Stored before the event so the next instance's Load restores this choice.
			s_clearType = ClearType;
			if(_nextClicked != null)
			{
				_nextClicked(this, new System.EventArgs());
			}
		}

		/// <summary>
		/// Checking one radio button unchecks the other, since both sit in this control as their
		/// container.
		/// </summary>
		private void AttachTypeStepControl_Load(object sender, System.EventArgs e)
		{
			if(s_clearType == CLEAR_TYPE.UNPARENT)
			{
				unparentRadioButton.Checked = true;
			}
			else if(s_clearType == CLEAR_TYPE.HIDE)
			{
				hideRadioButton.Checked = true;
			}
		}

		private EventHandler _nextClicked;
		public event EventHandler NextClicked
		{
			add { _nextClicked = (EventHandler) Delegate.Combine(_nextClicked, value); }
			remove { _nextClicked = (EventHandler) Delegate.Remove(_nextClicked, value); }
		}
		
		/// <summary>
		/// Falls back to UNPARENT when neither radio button is checked.
		/// </summary>
		public CLEAR_TYPE ClearType
		{
			get
			{
				if(unparentRadioButton.Checked)
					return CLEAR_TYPE.UNPARENT;
				if(hideRadioButton.Checked)
					return CLEAR_TYPE.HIDE;
				return CLEAR_TYPE.UNPARENT;
			}
		}

		public string NextButtonText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}
	}
}
