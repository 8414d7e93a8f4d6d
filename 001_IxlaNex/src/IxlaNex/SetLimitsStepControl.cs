/*
 * Holds the variable names and the document that a limits dialog needs, and opens FeedbackForm
 * when its button is pressed. It keeps the minimum and maximum the dialog returns. Callers set
 * SelectedMatrix, RelativeMatrix, P1, P2 and Doc before the click. They then read MinAngle and
 * MaxAngle from their NextClicked handler, which is raised right after the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public class SetLimitsStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label setLimitsLabel;
		private System.Windows.Forms.Button setLimitsButton;

		private string m_selectedMatrix;          // variable name containing the matrix and the point
		private string m_relativeMatrix;          // variable name containing the relative matrix
		private string m_p1;					  // variable name containing the first endpoint
		private string m_p2;					  // variable name containing the second endpoint	
		private QuarinoDocument m_doc;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Both angles stay 0 until the dialog has been shown once.
		/// </summary>
		private float m_minAngle;
		private float m_maxAngle;

		public SetLimitsStepControl()
		{
			InitializeComponent();		

			// set the internal language
			setLimitsLabel.Text  = Language.Quarino.SET_LIMITS;
			setLimitsButton.Text = Language.Quarino.SET_LIMITS;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.setLimitsLabel = new System.Windows.Forms.Label();
			this.setLimitsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// setLimitsLabel
			// 
			this.setLimitsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.setLimitsLabel.Location = new System.Drawing.Point(0, 0);
			this.setLimitsLabel.Name = "setLimitsLabel";
			this.setLimitsLabel.Size = new System.Drawing.Size(144, 23);
			this.setLimitsLabel.TabIndex = 0;
			this.setLimitsLabel.Text = "Set Limits";
			// 
			// setLimitsButton
			// 
			this.setLimitsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.setLimitsButton.BackColor = System.Drawing.SystemColors.Control;
			this.setLimitsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.setLimitsButton.Location = new System.Drawing.Point(8, 24);
			this.setLimitsButton.Name = "setLimitsButton";
			this.setLimitsButton.Size = new System.Drawing.Size(122, 24);
			this.setLimitsButton.TabIndex = 1;
			this.setLimitsButton.Text = "Set Limits...";
			this.setLimitsButton.Click += new System.EventHandler(this.setLimitsButton_Click);
			// 
			// ConvertToFeedbackStepControl
			// 
			this.Controls.Add(this.setLimitsButton);
			this.Controls.Add(this.setLimitsLabel);
			this.Name = "ConvertToFeedbackStepControl";
			this.Size = new System.Drawing.Size(144, 136);
			this.ResumeLayout(false);

		}
		#endregion

		public string SelectedMatrix
		{
			get
			{
				return m_selectedMatrix;
			}
			set
			{
				m_selectedMatrix = value;
			}
		}

		public string RelativeMatrix
		{
			get
			{
				return m_relativeMatrix;
			}
			set
			{
				m_relativeMatrix = value;
			}
		}

		// first endpoint
		public string P1
		{
			get
			{
				return m_p1;
			}
			set
			{
				m_p1 = value;
			}
		}

		// second endpoint
		public string P2
		{
			get
			{
				return m_p2;
			}
			set
			{
				m_p2 = value;
			}
		}

		public QuarinoDocument Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}

		public float MinAngle
		{
			get
			{
				return m_minAngle;
			}
		}

		public float MaxAngle
		{
			get
			{
				return m_maxAngle;
			}
		}

		public event EventHandler NextClicked;

		private void setLimitsButton_Click(object sender, System.EventArgs e)
		{
			FeedbackForm form = new FeedbackForm();
			form.Text         = "Set Limits";
			form.Matrix       = m_selectedMatrix;
			form.P1           = m_p1;
			form.P2           = m_p2;
			form.Relative     = m_relativeMatrix;
			// The dialog gets m_doc.Copy() rather than m_doc itself, and Doc must be set
			// beforehand or this call throws.
			form.Doc          = m_doc.Copy();
			form.ShowDialog();
			// ShowDialog blocks until the form closes. Min and Max are read however the form was
			// closed, and NextClicked is then raised in every case.
			m_minAngle        = form.Min;
			m_maxAngle        = form.Max;

			if (NextClicked != null) { NextClicked(this, new EventArgs()); }
		}
	}
}
