/*
 * Lets the user choose a horizontal or vertical flip with two radio buttons, and raises
 * NextClicked when the bottom button is pressed. Callers read FlipType after the event and may
 * relabel the button through NextButtonText.
 */
using IxlaNex;
using System;
using System.Windows.Forms;

namespace IxlaNex
{
	public class FlipTypeStepControl : UserControl
	{
		private RadioButton horizontalRadioButton;
		private RadioButton verticalRadioButton;
		private Button nextButton;
		private Label flipTypeLabel;

		public enum FLIP_TYPE
		{
			HORIZONTAL, VERTICAL
		};

		private System.ComponentModel.Container components = null;

		public FlipTypeStepControl()
		{
			// The localized texts overwrite the fixed English strings that InitializeComponent
			// sets.
			InitializeComponent();
			flipTypeLabel.Text = Language.Quarino.FLIP_TYPE;
			horizontalRadioButton.Text = Language.Quarino.HORIZONTAL;
			verticalRadioButton.Text = Language.Quarino.VERTICAL;
			nextButton.Text = Language.Quarino.NEXT;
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
		/// This is the backing delegate for NextClicked; the event's explicit add and remove
		/// accessors change only this field.
		/// </summary>
		private EventHandler nextClicked;

		private void InitializeComponent()
		{
			this.flipTypeLabel = new System.Windows.Forms.Label();
			this.horizontalRadioButton = new System.Windows.Forms.RadioButton();
			this.verticalRadioButton = new System.Windows.Forms.RadioButton();
			this.nextButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// flipTypeLabel
			//
			this.flipTypeLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.flipTypeLabel.Location = new System.Drawing.Point(0, 0);
			this.flipTypeLabel.Name = "flipTypeLabel";
			this.flipTypeLabel.Size = new System.Drawing.Size(150, 23);
			this.flipTypeLabel.TabIndex = 0;
			this.flipTypeLabel.Text = "Flip Type";
			//
			// horizontalRadioButton
			//
			this.horizontalRadioButton.Checked = true;
			this.horizontalRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.horizontalRadioButton.Location = new System.Drawing.Point(8, 24);
			this.horizontalRadioButton.Name = "horizontalRadioButton";
			this.horizontalRadioButton.TabIndex = 1;
			this.horizontalRadioButton.TabStop = true;
			this.horizontalRadioButton.Text = "Horizontal";
			//
			// verticalRadioButton
			//
			this.verticalRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.verticalRadioButton.Location = new System.Drawing.Point(8, 48);
			this.verticalRadioButton.Name = "verticalRadioButton";
			this.verticalRadioButton.TabIndex = 2;
			this.verticalRadioButton.Text = "Vertical";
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
			// FlipTypeStepControl
			//
			this.Controls.Add(this.nextButton);
			this.Controls.Add(this.verticalRadioButton);
			this.Controls.Add(this.horizontalRadioButton);
			this.Controls.Add(this.flipTypeLabel);
			this.Name = "FlipTypeStepControl";
			this.ResumeLayout(false);
		}

		public event EventHandler NextClicked
		{
			add { nextClicked += value; }
			remove { nextClicked -= value; }
		}

		public FLIP_TYPE FlipType
		{
			get
			{
				if (horizontalRadioButton.Checked)
					return FLIP_TYPE.HORIZONTAL;
				else if (verticalRadioButton.Checked)
					return FLIP_TYPE.VERTICAL;

				// Horizontal is also returned if neither button is checked. The horizontal button
				// starts checked.
				return FLIP_TYPE.HORIZONTAL;
			}
		}

		public String NextButtonText
		{
			get { return nextButton.Text; }
			set { nextButton.Text = value; }
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			// The event is raised only when a handler is attached, with this control as sender.
			if (nextClicked != null)
			{
				nextClicked(this, new EventArgs());
			}
		}
	}
}
