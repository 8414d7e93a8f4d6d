/*
 * Offers the clip-shape choice as radio buttons and raises NextClicked when Next is pressed. The
 * choice is kept across instances in a static field, written only on Next and read in the
 * constructor to check the matching button, so a new control opens on the last confirmed shape.
 * ClipShape reads the buttons at call time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CrossLib ;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class ClipShapeStepControl : System.Windows.Forms.UserControl
	{
		public enum CLIP_SHAPE
		{
			CURVE = 0,
			POLYGON = 1,
			RECTANGLE = 2,
			ELLIPSE = 3,
			TEXT= 4
		};

		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label clipTypeLabel;
		private System.Windows.Forms.RadioButton curveRadioButton;
		private System.Windows.Forms.RadioButton polygonRadioButton;
		private System.Windows.Forms.RadioButton rectangleRadioButton;
		private System.Windows.Forms.RadioButton ellipseRadioButton;
		private System.Windows.Forms.RadioButton textRadioButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Shared by every instance; starts at CURVE and changes only in nextButton_Click.
		/// </summary>
		private static CLIP_SHAPE s_clipShape = CLIP_SHAPE.CURVE ;

		#region constructor/destructor

		public ClipShapeStepControl()
		{
			InitializeComponent();
			this.clipTypeLabel.Text = Language.Quarino.CLIP_SHAPE ;
			this.nextButton.Text = Language.Quarino.NEXT ;

			// Replaces the designer's default check on the curve button with the remembered shape.
			if( s_clipShape == CLIP_SHAPE.CURVE )
			{
				curveRadioButton.Checked = true ;
			}
			else if( s_clipShape == CLIP_SHAPE.POLYGON )
			{
				polygonRadioButton.Checked = true ;
			}
			else if( s_clipShape == CLIP_SHAPE.RECTANGLE )
			{
				rectangleRadioButton.Checked = true ;
			}
			else if( s_clipShape == CLIP_SHAPE.ELLIPSE )
			{
				ellipseRadioButton.Checked = true ;
			}
			else if( s_clipShape == CLIP_SHAPE.TEXT )
			{
				textRadioButton.Checked = true ;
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
			this.curveRadioButton = new System.Windows.Forms.RadioButton();
			this.polygonRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.rectangleRadioButton = new System.Windows.Forms.RadioButton();
			this.ellipseRadioButton = new System.Windows.Forms.RadioButton();
			this.textRadioButton = new System.Windows.Forms.RadioButton();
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
			this.clipTypeLabel.Text = "Clip Shape";
			// 
			// curveRadioButton
			// 
			this.curveRadioButton.Checked = true;
			this.curveRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.curveRadioButton.Location = new System.Drawing.Point(8, 16);
			this.curveRadioButton.Name = "curveRadioButton";
			this.curveRadioButton.Size = new System.Drawing.Size(64, 24);
			this.curveRadioButton.TabIndex = 1;
			this.curveRadioButton.TabStop = true;
			this.curveRadioButton.Text = "Curve";
			// 
			// polygonRadioButton
			// 
			this.polygonRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.polygonRadioButton.Location = new System.Drawing.Point(8, 40);
			this.polygonRadioButton.Name = "polygonRadioButton";
			this.polygonRadioButton.Size = new System.Drawing.Size(72, 16);
			this.polygonRadioButton.TabIndex = 2;
			this.polygonRadioButton.Text = "Polygon";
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
			// rectangleRadioButton
			// 
			this.rectangleRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rectangleRadioButton.Location = new System.Drawing.Point(8, 56);
			this.rectangleRadioButton.Name = "rectangleRadioButton";
			this.rectangleRadioButton.Size = new System.Drawing.Size(80, 24);
			this.rectangleRadioButton.TabIndex = 5;
			this.rectangleRadioButton.Text = "Rectangle";
			// 
			// ellipseRadioButton
			// 
			this.ellipseRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ellipseRadioButton.Location = new System.Drawing.Point(80, 16);
			this.ellipseRadioButton.Name = "ellipseRadioButton";
			this.ellipseRadioButton.Size = new System.Drawing.Size(64, 24);
			this.ellipseRadioButton.TabIndex = 6;
			this.ellipseRadioButton.Text = "Ellipse";
			// 
			// textRadioButton
			// 
			this.textRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.textRadioButton.Location = new System.Drawing.Point(80, 40);
			this.textRadioButton.Name = "textRadioButton";
			this.textRadioButton.Size = new System.Drawing.Size(64, 16);
			this.textRadioButton.TabIndex = 7;
			this.textRadioButton.Text = "Text";
			// 
			// ClipShapeStepControl
			// 
			this.Controls.Add(this.textRadioButton);
			this.Controls.Add(this.ellipseRadioButton);
			this.Controls.Add(this.rectangleRadioButton);
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.polygonRadioButton);
			this.Controls.Add(this.curveRadioButton);
			this.Controls.Add(this.clipTypeLabel);
			this.Name = "ClipShapeStepControl";
			this.ResumeLayout(false);

		}

		private void nextButton_Click(object sender, System.EventArgs e)
		{
			// Saving on Next rather than on each radio change means only confirmed choices are
			// remembered.
			s_clipShape = ClipShape;

			if( NextClicked!=null )
				NextClicked( this, new System.EventArgs() );
		}

		public event System.EventHandler NextClicked ;

		/// <summary>
		/// Tests the buttons in enum order; with none checked it falls back to CURVE, so a defined
		/// value is always returned.
		/// </summary>
		public CLIP_SHAPE ClipShape
		{
			get
			{
				if( curveRadioButton.Checked==true )
					return CLIP_SHAPE.CURVE ;
				else
				if( polygonRadioButton.Checked==true )
					return CLIP_SHAPE.POLYGON ;
				else
				if( rectangleRadioButton.Checked==true )
					return CLIP_SHAPE.RECTANGLE ;
				else
				if( ellipseRadioButton.Checked==true )
					return CLIP_SHAPE.ELLIPSE ;
				else
				if( textRadioButton.Checked==true )
					return CLIP_SHAPE.TEXT ;
				else
					return CLIP_SHAPE.CURVE ;
			}
		}
	}
}
