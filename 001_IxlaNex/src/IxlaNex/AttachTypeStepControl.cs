/*
 * A wizard step that lets the user choose how something is attached (bone, points or single point)
 * with three radio buttons, and raises NextClicked when its Next button is pressed. The choice is
 * saved to a static field on Next and put back into the radio buttons on Load, so a new instance
 * opens with the last choice confirmed in any instance. Captions come from Language.Quarino and
 * are set after InitializeComponent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace IxlaNex
{
	public class AttachTypeStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.RadioButton attachBoneRadioButton;
		private System.Windows.Forms.RadioButton attachPointsRadioButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label attachTypeLabel;
	

		
		/// <summary>
		/// Shared by all instances. It starts as POINTS, so the first Load checks the Points button
		/// and overrides the designer default of Bone.
		/// </summary>
		private static ATTACH_TYPE s_attachType = ATTACH_TYPE.POINTS;

		
		public enum ATTACH_TYPE { BONE, POINTS, SINGLE_POINT };

		private event EventHandler m_NextClicked;
		
		/// <summary>
		/// The accessors forward to the private event, which only nextButton_Click raises.
		/// </summary>
		public event EventHandler NextClicked
		{
			add
			{
				m_NextClicked += value;
			}
			remove
			{
				m_NextClicked -= value;
			}
		}
		
		/// <summary>
		/// Reads the live radio buttons, not the saved static. If no button is checked it falls
		/// back to BONE.
		/// </summary>
		public ATTACH_TYPE AttachType
		{
			get
			{
				if(attachBoneRadioButton.Checked)
				{
					return ATTACH_TYPE.BONE;
				} else if(attachPointsRadioButton.Checked)
				{
					return ATTACH_TYPE.POINTS;
				} else if(attachSinglePointButton.Checked)
				{
					return ATTACH_TYPE.SINGLE_POINT;
				}
				return ATTACH_TYPE.BONE;
			}
		}
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.RadioButton attachSinglePointButton;

		public AttachTypeStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// This must follow InitializeComponent, because the controls are null until it has
			// run.
			attachTypeLabel.Text = Language.Quarino.ATTACH_TYPE;
			attachBoneRadioButton.Text = Language.Quarino.BONE;
			attachPointsRadioButton.Text = Language.Quarino.POINTS;
			attachSinglePointButton.Text = Language.Quarino.SINGLE_POINT;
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
			this.attachTypeLabel = new System.Windows.Forms.Label();
			this.attachBoneRadioButton = new System.Windows.Forms.RadioButton();
			this.attachPointsRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.attachSinglePointButton = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// attachTypeLabel
			// 
			this.attachTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.attachTypeLabel.Location = new System.Drawing.Point(0, 0);
			this.attachTypeLabel.Name = "attachTypeLabel";
			this.attachTypeLabel.Size = new System.Drawing.Size(152, 23);
			this.attachTypeLabel.TabIndex = 0;
			this.attachTypeLabel.Text = "Attach Type";
			// 
			// attachBoneRadioButton
			// 
			this.attachBoneRadioButton.Checked = true;
			this.attachBoneRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.attachBoneRadioButton.Location = new System.Drawing.Point(8, 16);
			this.attachBoneRadioButton.Name = "attachBoneRadioButton";
			this.attachBoneRadioButton.TabIndex = 1;
			this.attachBoneRadioButton.TabStop = true;
			this.attachBoneRadioButton.Text = "Bone";
			// 
			// attachPointsRadioButton
			// 
			this.attachPointsRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.attachPointsRadioButton.Location = new System.Drawing.Point(8, 40);
			this.attachPointsRadioButton.Name = "attachPointsRadioButton";
			this.attachPointsRadioButton.Size = new System.Drawing.Size(104, 16);
			this.attachPointsRadioButton.TabIndex = 2;
			this.attachPointsRadioButton.Text = "Points";
			// 
			// nextButton
			// 
			this.nextButton.BackColor = System.Drawing.SystemColors.Control;
			this.nextButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.nextButton.Location = new System.Drawing.Point(0, 118);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(150, 32);
			this.nextButton.TabIndex = 4;
			this.nextButton.Text = "Next";
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// attachSinglePointButton
			// 
			this.attachSinglePointButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.attachSinglePointButton.Location = new System.Drawing.Point(8, 56);
			this.attachSinglePointButton.Name = "attachSinglePointButton";
			this.attachSinglePointButton.TabIndex = 3;
			this.attachSinglePointButton.Text = "Single Point";
			// 
			// AttachTypeStepControl
			// 
			this.Controls.Add(this.attachSinglePointButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.attachPointsRadioButton);
			this.Controls.Add(this.attachBoneRadioButton);
			this.Controls.Add(this.attachTypeLabel);
			this.Name = "AttachTypeStepControl";
			this.Load += new System.EventHandler(this.AttachTypeStepControl_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void nextButton_Click(object sender, System.EventArgs e)
		{
			// The choice is saved before subscribers run, so a step built by a NextClicked handler
			// already loads with this choice.
			s_attachType = this.AttachType;

			
			if(m_NextClicked != null)
			{
				m_NextClicked(this, new System.EventArgs());
			}

		}


		private void AttachTypeStepControl_Load(object sender, System.EventArgs e)
		{
			// A value outside the three cases leaves the designer's checked button in place.
			if(s_attachType == ATTACH_TYPE.BONE)
			{
				attachBoneRadioButton.Checked = true;
			} else if(s_attachType == ATTACH_TYPE.POINTS)
			{
				attachPointsRadioButton.Checked = true;
			} else if(s_attachType == ATTACH_TYPE.SINGLE_POINT)
			{
				attachSinglePointButton.Checked = true;
			}
		}
	}
}
