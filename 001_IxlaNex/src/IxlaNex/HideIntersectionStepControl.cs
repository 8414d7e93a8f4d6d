/*
 * A step control with one Region button. Clicking it opens a HideIntersectionForm on Doc, seeded
 * with SuggestedTransformPath when that path is set. Only when the dialog returns OK does it store
 * the form's Expression and raise NextClicked. Doc must be assigned before the button is clicked.
 * SelectedExpression stays null until a dialog is accepted.
 */
using System;
using System.Windows.Forms;

using IxlaNex;

namespace IxlaNex
{
	public class HideIntersectionStepControl : UserControl
	{
		private System.Windows.Forms.Button regionButton;
		private System.Windows.Forms.Label selectRegionLabel;

		QuarinoDocument m_doc;
		private string m_selectedExpression;
		private string m_suggestedTransformPath;

		private System.ComponentModel.Container components = null;

		public HideIntersectionStepControl()
		{
			InitializeComponent();
			selectRegionLabel.Text = Language.Quarino.SELECT_REGION;
			regionButton.Text = Language.Quarino.REGION + "...";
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

		/// <summary>
		/// This is the backing delegate for NextClicked and is invoked only from
		/// regionButton_Click.
		/// </summary>
		private EventHandler nextClicked;

		private void InitializeComponent()
		{
			this.selectRegionLabel = new System.Windows.Forms.Label();
			this.regionButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			
			// 
			// selectRegionLabel
			// 
			this.selectRegionLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectRegionLabel.Location = new System.Drawing.Point(0, 0);
			this.selectRegionLabel.Name = "selectRegionLabel";
			this.selectRegionLabel.Size = new System.Drawing.Size(120, 23);
			this.selectRegionLabel.TabIndex = 0;
			this.selectRegionLabel.Text = "Select Region";
			
			// 
			// regionButton
			// 
			this.regionButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.regionButton.BackColor = System.Drawing.SystemColors.Control;
			this.regionButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.regionButton.Location = new System.Drawing.Point(8, 24);
			this.regionButton.Name = "regionButton";
			this.regionButton.Size = new System.Drawing.Size(106, 23);
			this.regionButton.TabIndex = 1;
			this.regionButton.Text = "Region...";
			this.regionButton.Click += new System.EventHandler(this.regionButton_Click);
			
			// 
			// HideIntersectionStepControl
			// 
			this.Controls.Add(this.regionButton);
			this.Controls.Add(this.selectRegionLabel);
			this.Name = "HideIntersectionStepControl";
			this.Size = new System.Drawing.Size(120, 112);
			this.ResumeLayout(false);
		}

		public event EventHandler NextClicked
		{
			add { nextClicked += value; }
			remove { nextClicked -= value; }
		}

		public QuarinoDocument Doc
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		public String SuggestedTransformPath
		{
			get { return m_suggestedTransformPath; }
			set { m_suggestedTransformPath = value; }
		}

		public String SelectedExpression
		{
			get { return m_selectedExpression; }
		}

		private void regionButton_Click(object sender, EventArgs e)
		{
			HideIntersectionForm hif = new HideIntersectionForm();
			hif.Doc = m_doc;
			if (m_suggestedTransformPath != null)
				hif.SetSuggestedTransform(m_suggestedTransformPath);

			// On a cancelled dialog the stored expression and the event are both left alone, so
			// the user can press Region again.
			if (hif.ShowDialog() == DialogResult.OK)
			{
				m_selectedExpression = hif.Expression;
				if (nextClicked != null)
				{
					nextClicked(this, new EventArgs());
				}
			}
		}
	}
}
