/*
 * Wizard step that asks whether a duplicate covers only the variable or its draw elements too;
 * draw elements is checked by default. Clicking Next only raises NextClicked, and the owner reads
 * DuplicateType afterwards. Load replaces the designer texts with Language strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static IxlaNex.Language;

namespace IxlaNex
{
	public class DuplicateTypeStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label duplicateTypeLabel;
		private System.Windows.Forms.RadioButton duplicateVariableRadioButton;
		private System.Windows.Forms.RadioButton duplicateDrawElementsRadioButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DuplicateTypeStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Contained components are disposed only on an explicit Dispose call, not during
			// finalization.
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
			this.duplicateTypeLabel = new System.Windows.Forms.Label();
			this.duplicateVariableRadioButton = new System.Windows.Forms.RadioButton();
			this.duplicateDrawElementsRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// duplicateTypeLabel
			// 
			this.duplicateTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.duplicateTypeLabel.Location = new System.Drawing.Point(0, 0);
			this.duplicateTypeLabel.Name = "duplicateTypeLabel";
			this.duplicateTypeLabel.Size = new System.Drawing.Size(152, 23);
			this.duplicateTypeLabel.TabIndex = 0;
			this.duplicateTypeLabel.Text = "Duplicate Type";
			// 
			// duplicateVariableRadioButton
			// 
			this.duplicateVariableRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.duplicateVariableRadioButton.Location = new System.Drawing.Point(8, 48);
			this.duplicateVariableRadioButton.Name = "duplicateVariableRadioButton";
			this.duplicateVariableRadioButton.Size = new System.Drawing.Size(136, 24);
			this.duplicateVariableRadioButton.TabIndex = 1;
			this.duplicateVariableRadioButton.Text = "Variable";
			// 
			// duplicateDrawElementsRadioButton
			// 
			this.duplicateDrawElementsRadioButton.Checked = true;
			this.duplicateDrawElementsRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.duplicateDrawElementsRadioButton.Location = new System.Drawing.Point(8, 24);
			this.duplicateDrawElementsRadioButton.Name = "duplicateDrawElementsRadioButton";
			this.duplicateDrawElementsRadioButton.Size = new System.Drawing.Size(136, 24);
			this.duplicateDrawElementsRadioButton.TabIndex = 2;
			this.duplicateDrawElementsRadioButton.TabStop = true;
			this.duplicateDrawElementsRadioButton.Text = "Draw Elements";
			// 
			// nextButton
			// 
			this.nextButton.BackColor = System.Drawing.SystemColors.Control;
			this.nextButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.nextButton.Location = new System.Drawing.Point(0, 118);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(150, 32);
			this.nextButton.TabIndex = 3;
			this.nextButton.Text = "Next";
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// DuplicateTypeStepControl
			// 
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.duplicateDrawElementsRadioButton);
			this.Controls.Add(this.duplicateVariableRadioButton);
			this.Controls.Add(this.duplicateTypeLabel);
			this.Name = "DuplicateTypeStepControl";
			this.Load += new System.EventHandler(this.DuplicateTypeStepControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		
		private void nextButton_Click(object sender, EventArgs e)
		{
			// The event is raised only when a handler is attached.
			if(NextClicked != null)
			{
				NextClicked(this, new EventArgs());
			}
		}
		
		private void DuplicateTypeStepControl_Load(object sender, EventArgs e)
		{
			duplicateTypeLabel.Text = Language.Quarino.DUPLICATE_TYPE;
			duplicateDrawElementsRadioButton.Text = Language.Quarino.DRAW_ELEMENTS;
			duplicateVariableRadioButton.Text = Language.Quarino.VARIABLE;
			nextButton.Text = Language.Quarino.NEXT;
		}

		#endregion
		public event EventHandler NextClicked;
		/// <summary>
		/// Returns VARIABLE when neither radio button is checked.
		/// </summary>
		public DUPLICATE_TYPE DuplicateType
		{
			get 
			{
				if(duplicateVariableRadioButton.Checked)
				{
					return DUPLICATE_TYPE.VARIABLE;
				}
				else if(duplicateDrawElementsRadioButton.Checked)
				{
					return DUPLICATE_TYPE.DRAW_ELEMENTS;
				}
				return DUPLICATE_TYPE.VARIABLE;
			}
		}
		public enum DUPLICATE_TYPE
		{
			VARIABLE,
			DRAW_ELEMENTS
		}
	}

}
