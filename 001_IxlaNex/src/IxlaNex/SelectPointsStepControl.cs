/*
 * A step control whose button opens a SelectPointsForm over the document in Doc. When the user
 * confirms, it stores the form's SelectedPoints and raises NextClicked. Doc must be assigned
 * before the button is clicked, because it is handed to the form as is.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace IxlaNex
{
	/// <summary>
	/// Summary description for SelectPointsStepControl.
	/// </summary> 
	public class SelectPointsStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button selectPointsButton;
		private System.Windows.Forms.Label selectPointsLabel;

		private QuarinoDocument m_doc;

		/// <summary>
		/// Null until a selection is confirmed; a cancelled dialog keeps the previous value.
		/// </summary>
		private string[] m_selectedPoints;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public SelectPointsStepControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			selectPointsLabel.Text = Language.Quarino.SELECT_POINTS;
			selectPointsButton.Text = Language.Common.SELECT + "...";
		}

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.selectPointsLabel = new System.Windows.Forms.Label();
			this.selectPointsButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// selectPointsLabel
			// 
			this.selectPointsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectPointsLabel.Location = new System.Drawing.Point(0, 0);
			this.selectPointsLabel.Name = "selectPointsLabel";
			this.selectPointsLabel.Size = new System.Drawing.Size(128, 23);
			this.selectPointsLabel.TabIndex = 0;
			this.selectPointsLabel.Text = "Select Points";
			// 
			// selectPointsButton
			// 
			this.selectPointsButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.selectPointsButton.BackColor = System.Drawing.SystemColors.Control;
			this.selectPointsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.selectPointsButton.Location = new System.Drawing.Point(8, 24);
			this.selectPointsButton.Name = "selectPointsButton";
			this.selectPointsButton.Size = new System.Drawing.Size(114, 23);
			this.selectPointsButton.TabIndex = 1;
			this.selectPointsButton.Text = "Select...";
			
			this.selectPointsButton.Click += new System.EventHandler(this.selectPointsButton_Click);
			// 
			// SelectPointsStepControl
			// 
			this.Controls.Add(this.selectPointsButton);
			this.Controls.Add(this.selectPointsLabel);
			this.Name = "SelectPointsStepControl";
			this.Size = new System.Drawing.Size(128, 96);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The backing delegate for NextClicked; it is null while no handler is subscribed.
		/// </summary>
		private EventHandler OnNextClicked;

		public event EventHandler NextClicked
		{
			add 
			{
				OnNextClicked += value;
			}
			remove 
			{
				OnNextClicked -= value;
			}
		}

		#region Properties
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

		public string[] SelectedPoints
		{
			get
			{
				return m_selectedPoints;
			}
		}

		/// <summary>
		/// Sets the text of the control's only button, the one that opens the point selection form.
		/// </summary>
		public string NextButtonText
		{
			get
			{
				return selectPointsButton.Text;
			}
			set
			{
				selectPointsButton.Text = value;
			}
		}

		#endregion
	
		private void selectPointsButton_Click(object sender, System.EventArgs e)
		{
			SelectPointsForm selectForm = new SelectPointsForm();
			selectForm.Doc = m_doc;
			// Only an OK result updates SelectedPoints and raises NextClicked.
			if (selectForm.ShowDialog() == DialogResult.OK) 
			{
				m_selectedPoints = selectForm.SelectedPoints;
				if (OnNextClicked != null) 
				{
					OnNextClicked(this, new EventArgs());
				}
			}
		}
	}
}
