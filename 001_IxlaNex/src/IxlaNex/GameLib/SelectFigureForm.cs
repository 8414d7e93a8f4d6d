/*
 * A modal dialog that picks a figure and, when enabled, a keyboard key. The caller sets
 * StickmanDocument, SelectedFigure and ShowKeyboardKey before showing it, and Load passes them to
 * the figure control. Changing the figure or the key text reruns validation, which enables OK only
 * when a figure is chosen and, if keys are shown, the text parses as a Keys value. OK copies the
 * figure back into SelectedFigure; KeyboardKey then holds the last key parsed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
	public class SelectFigureForm : Form
	{
		StickmanDocument m_stickmanDocument = null;
		string m_selectedFigure = null;
		bool m_showKeyboardKey = false;
		/// <summary>
		/// Stays Keys.A until validation parses a key; a failed parse keeps the previous value.
		/// </summary>
		Keys m_keyboardKey = Keys.A;


		public SelectFigureForm()
		{
			InitializeComponent();

			this.Icon = AppIcon.StickmanIcon;
			
			StickmanLayout.Colors.SetImportantButton(okButton);
			
			selectFigureControl.SelectedFigureChanged += delegate (object sender, EventArgs e)
			{
				ValidateForm();
			};
			
			keyTextBox.TextChanged += delegate (object sender, EventArgs e)
			{
				ValidateForm();
			};
		}
		
		void ValidateForm()
		{ 
			bool b = true;
			
			if (selectFigureControl.SelectedFigure == null)
				b = false;
			
			if (m_showKeyboardKey)
			{ 
				try
				{ 
					// Enum.Parse ignores case here and also accepts numeric text; any other text
					// throws and lands in the catch.
					m_keyboardKey = (Keys)Enum.Parse(typeof(Keys), keyTextBox.Text, true);
					keyTextBox.BackColor = System.Drawing.SystemColors.Window;
					tip.SetToolTip(keyTextBox, null);
				}
				catch
				{ 
					keyTextBox.BackColor = Color.Red;
					tip.SetToolTip(keyTextBox, "Must be a valid keyboard key");
					b = false;
				}
			}
			
			okButton.Enabled = b;
		}
		
		
		public StickmanDocument StickmanDocument
		{ 
			get { return m_stickmanDocument; }
			set { m_stickmanDocument = value; }
		}
		
		public string SelectedFigure
		{ 
			get { return m_selectedFigure; }
			set { m_selectedFigure = value; }
		}
		
		public bool ShowKeyboardKey
		{ 
			get { return m_showKeyboardKey; }
			set 
			{ 
				// This only enables the key controls; validation waits until the figure or the key
				// text changes.
				m_showKeyboardKey = value;
				keyLabel.Enabled = value;
				keyTextBox.Enabled = value;
			}
		}
		
		public Keys KeyboardKey
		{ 
			get { return m_keyboardKey; }
			set { m_keyboardKey = value; }
		}
		
		
		void SelectFigureFormLoad(object sender, EventArgs e)
		{
			selectFigureControl.StickmanDocument = m_stickmanDocument;
			selectFigureControl.RefreshData();
			selectFigureControl.SelectedFigure = m_selectedFigure;
		}
		
		
		void OkButtonClick(object sender, EventArgs e)
		{
			m_selectedFigure = selectFigureControl.SelectedFigure;
			
			DialogResult = DialogResult.OK;
			Close();
		}
		
		void CancelButtonClick(object sender, EventArgs e)
		{
			Close();
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip tip;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox keyTextBox;
		private SelectFigureControl selectFigureControl;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// OK and the key controls start disabled, and Enter and Escape trigger OK and Cancel
		/// through AcceptButton and CancelButton.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.selectFigureControl = new IxlaNex.GameLib.SelectFigureControl();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.keyLabel = new System.Windows.Forms.Label();
			this.keyTextBox = new System.Windows.Forms.TextBox();
			this.tip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// selectFigureControl
			// 
			this.selectFigureControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right;
			this.selectFigureControl.Location = new System.Drawing.Point(14, 12);
			this.selectFigureControl.Name = "selectFigureControl";
			this.selectFigureControl.SelectedFigure = null;
			this.selectFigureControl.Size = new System.Drawing.Size(571, 341);
			this.selectFigureControl.StickmanDocument = null;
			this.selectFigureControl.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancelButton.Location = new System.Drawing.Point(511, 394);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(74, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// okButton
			// 
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.Enabled = false;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.okButton.Location = new System.Drawing.Point(430, 394);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = false;
			this.okButton.Click += new System.EventHandler(this.OkButtonClick);
			// 
			// keyLabel
			// 
			this.keyLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.keyLabel.Enabled = false;
			this.keyLabel.Location = new System.Drawing.Point(14, 360);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(100, 23);
			this.keyLabel.TabIndex = 3;
			this.keyLabel.Text = "Keyboard Key";
			// 
			// keyTextBox
			// 
			this.keyTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.keyTextBox.Enabled = false;
			this.keyTextBox.Location = new System.Drawing.Point(120, 360);
			this.keyTextBox.Name = "keyTextBox";
			this.keyTextBox.Size = new System.Drawing.Size(100, 21);
			this.keyTextBox.TabIndex = 4;
			// 
			// SelectFigureForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(599, 429);
			this.Controls.Add(this.keyTextBox);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.selectFigureControl);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SelectFigureForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Figure";
			this.Load += new System.EventHandler(this.SelectFigureFormLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
