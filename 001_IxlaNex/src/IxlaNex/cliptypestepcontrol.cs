/*
 * Offers the clip-type choice (intersect, exclude, union) as radio buttons and raises NextClicked
 * when Next is pressed. A static field keeps the last confirmed type across instances: it is
 * written only on Next and read by the constructor to check the matching button. ClipType reads
 * the buttons at call time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CrossLib ;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class ClipTypeStepControl : System.Windows.Forms.UserControl
	{
		public enum CLIP_TYPE
		{
			INTERSECT = 0,
			EXCLUDE = 1,
			UNION = 2
		};

		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label clipTypeLabel;
		private System.Windows.Forms.RadioButton intersectRadioButton;
		private System.Windows.Forms.RadioButton excludeRadioButton;
		private System.Windows.Forms.RadioButton unionRadioButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shared by every instance; starts at INTERSECT and changes only in nextButton_Click.
		/// </summary>
		private static CLIP_TYPE s_clipType = CLIP_TYPE.INTERSECT ;

		#region constructor/destructor

		public ClipTypeStepControl()
		{
			InitializeComponent();
			this.clipTypeLabel.Text = Language.Quarino.CLIP_TYPE ;
			this.intersectRadioButton.Text = Language.Quarino.INTERSECT ;
			this.excludeRadioButton.Text = Language.Quarino.EXCLUDE ;
			this.unionRadioButton.Text = Language.Quarino.UNION ;
			this.nextButton.Text = Language.Quarino.NEXT ;

			// Replaces the designer's default check on the intersect button with the remembered
			// type.
			if( s_clipType==CLIP_TYPE.INTERSECT )
			{
				intersectRadioButton.Checked = true ;
			}
			else if( s_clipType==CLIP_TYPE.EXCLUDE )
			{
				excludeRadioButton.Checked = true ;
			}
			else if( s_clipType==CLIP_TYPE.UNION )
			{
				unionRadioButton.Checked = true ;
			}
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

		#endregion

		private void InitializeComponent()
		{
			this.clipTypeLabel = new System.Windows.Forms.Label();
			this.intersectRadioButton = new System.Windows.Forms.RadioButton();
			this.excludeRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.unionRadioButton = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// clipTypeLabel
			// 
			this.clipTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.clipTypeLabel.Location = new System.Drawing.Point(0, 0);
			this.clipTypeLabel.Name = "clipTypeLabel";
			this.clipTypeLabel.Size = new System.Drawing.Size(152, 23);
			this.clipTypeLabel.TabIndex = 0;
			this.clipTypeLabel.Text = "Clip Type";
			// 
			// intersectRadioButton
			// 
			this.intersectRadioButton.Checked = true;
			this.intersectRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.intersectRadioButton.Location = new System.Drawing.Point(8, 16);
			this.intersectRadioButton.Name = "intersectRadioButton";
			this.intersectRadioButton.TabIndex = 1;
			this.intersectRadioButton.TabStop = true;
			this.intersectRadioButton.Text = "Intersect";
			// 
			// excludeRadioButton
			// 
			this.excludeRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.excludeRadioButton.Location = new System.Drawing.Point(8, 40);
			this.excludeRadioButton.Name = "excludeRadioButton";
			this.excludeRadioButton.Size = new System.Drawing.Size(104, 16);
			this.excludeRadioButton.TabIndex = 2;
			this.excludeRadioButton.Text = "Exclude";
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
			// unionRadioButton
			// 
			this.unionRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.unionRadioButton.Location = new System.Drawing.Point(8, 56);
			this.unionRadioButton.Name = "unionRadioButton";
			this.unionRadioButton.TabIndex = 3;
			this.unionRadioButton.Text = "Union";
			// 
			// ClipTypeStepControl
			// 
			this.Controls.Add(this.unionRadioButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.excludeRadioButton);
			this.Controls.Add(this.intersectRadioButton);
			this.Controls.Add(this.clipTypeLabel);
			this.Name = "ClipTypeStepControl";
			this.ResumeLayout(false);

		}

		private void nextButton_Click(object sender, System.EventArgs e)
		{
			// Saving on Next rather than on each radio change means only confirmed choices are
			// remembered.
			s_clipType = ClipType;

			if( NextClicked!=null )
				NextClicked( this, new System.EventArgs() );
		}

		public event System.EventHandler NextClicked ;

		/// <summary>
		/// Tests the buttons in enum order; with none checked it falls back to INTERSECT, so
		/// callers always get one of the three values.
		/// </summary>
		public CLIP_TYPE ClipType
		{
			get
			{
				if( intersectRadioButton.Checked==true )
					return CLIP_TYPE.INTERSECT ;
				else
				if( excludeRadioButton.Checked==true )
					return CLIP_TYPE.EXCLUDE ;
				else
				if( unionRadioButton.Checked==true )
					return CLIP_TYPE.UNION ;
				else
					return CLIP_TYPE.INTERSECT ;
			}
		}
	}
}
