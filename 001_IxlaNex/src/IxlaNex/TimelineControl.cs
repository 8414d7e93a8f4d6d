/*
 * A small Windows Forms panel for entering a frame range: two text boxes labelled Offset and
 * Length, under a header label. The constructor builds the child controls and then swaps the label
 * captions for localized strings. The control does no parsing or checking itself; it exposes both
 * text boxes and an error provider to its callers.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace IxlaNex
{
	public class TimelineControl : UserControl
	{
		/* Attributes */
		
		private System.Windows.Forms.TextBox endFrameNumeric;
		/// <summary>
		/// These are plain text boxes that start as "0" and "300" and accept any text, so callers
		/// must parse what they read.
		/// </summary>
		private System.Windows.Forms.TextBox startFrameNumeric;
		private System.Windows.Forms.ErrorProvider errorProvider;
		internal System.Windows.Forms.Label lengthLabel;
		internal System.Windows.Forms.Label offsetLabel;
		internal System.Windows.Forms.Label timelineLabel;

		/*
		 ******************************************************************
		 * Constructor      
		 *****************************************************************
		 */
		public TimelineControl()
		{
			// This must run first, because it creates the labels that the next lines set.
			InitializeComponent();
			// Localize the UI
			offsetLabel.Text = Language.Stickman.OFFSET;
			lengthLabel.Text = Language.Stickman.LENGTH;
			timelineLabel.Text = Language.Stickman.TIME_LINE;
		}


		/*
		 ******************************************************************
		 * Methods      
		 *****************************************************************
		 */
		#region Windows Form Designer generated code
		// Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; base.Dispose disposes the child
			// controls.
			if( disposing )
				if (components != null) 
				{
					components.Dispose();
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
			this.endFrameNumeric = new System.Windows.Forms.TextBox();
			this.startFrameNumeric = new System.Windows.Forms.TextBox();
			this.timelineLabel = new System.Windows.Forms.Label();
			this.lengthLabel = new System.Windows.Forms.Label();
			this.offsetLabel = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.SuspendLayout();
			// 
			// endFrameNumeric
			// 
			this.endFrameNumeric.Location = new System.Drawing.Point(64, 48);
			this.endFrameNumeric.Name = "endFrameNumeric";
			this.endFrameNumeric.Size = new System.Drawing.Size(96, 21);
			this.endFrameNumeric.TabIndex = 30;
			this.endFrameNumeric.Text = "300";
			this.endFrameNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// startFrameNumeric
			// 
			this.startFrameNumeric.Location = new System.Drawing.Point(64, 24);
			this.startFrameNumeric.Name = "startFrameNumeric";
			this.startFrameNumeric.Size = new System.Drawing.Size(96, 21);
			this.startFrameNumeric.TabIndex = 29;
			this.startFrameNumeric.Text = "0";
			this.startFrameNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// timelineLabel
			// 
			this.timelineLabel.BackColor = System.Drawing.Color.Black;
			this.timelineLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.timelineLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.timelineLabel.ForeColor = System.Drawing.Color.White;
			this.timelineLabel.Location = new System.Drawing.Point(0, 0);
			this.timelineLabel.Name = "timelineLabel";
			this.timelineLabel.Size = new System.Drawing.Size(160, 16);
			this.timelineLabel.TabIndex = 28;
			this.timelineLabel.Text = "Timeline";
			this.timelineLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lengthLabel
			// 
			this.lengthLabel.Location = new System.Drawing.Point(8, 48);
			this.lengthLabel.Name = "lengthLabel";
			this.lengthLabel.Size = new System.Drawing.Size(48, 23);
			this.lengthLabel.TabIndex = 27;
			this.lengthLabel.Text = "Length";
			// 
			// offsetLabel
			// 
			this.offsetLabel.Location = new System.Drawing.Point(8, 24);
			this.offsetLabel.Name = "offsetLabel";
			this.offsetLabel.Size = new System.Drawing.Size(48, 24);
			this.offsetLabel.TabIndex = 26;
			this.offsetLabel.Text = "Offset";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// TimelineControl
			// 
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.endFrameNumeric);
			this.Controls.Add(this.startFrameNumeric);
			this.Controls.Add(this.timelineLabel);
			this.Controls.Add(this.lengthLabel);
			this.Controls.Add(this.offsetLabel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "TimelineControl";
			this.Size = new System.Drawing.Size(160, 72);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		/*
		 ******************************************************************
		 * Properties      
		 *****************************************************************
		 */
		public TextBox StartFrameNumeric
		{
			get
			{
				return this.startFrameNumeric;
			}
		}
		public TextBox EndFrameNumeric
		{
			get
			{
				return this.endFrameNumeric;
			}
		}
		/// <summary>
		/// The provider's container is this control, so errors set on either text box show beside
		/// it.
		/// </summary>
		public ErrorProvider ErrorProvider
		{
			get
			{
				return this.errorProvider;
			}
		}		
	}
}
