/*
 * A wizard step that asks where a new draw operation should go relative to the selected one: at
 * the end, before it, after it, or inside it. The host calls SetSelectedDrawOperation to enable
 * only the choices that fit the selection and to restore the last confirmed choice. It reads
 * InsertType after NextClicked fires. The last choice is kept in a static field, so it carries
 * over from one instance of this step to the next. It is written only when Next is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public class InsertTypeStepControl : UserControl
    {
        public enum INSERT_TYPE
        {
            AT_THE_END,
            BEFORE,
            AFTER,
            INSIDE
        };
        private Label insertTypeLabel;
        private System.Windows.Forms.Button nextButton;
        private RadioButton beforeRadioButton;
        private RadioButton afterRadioButton;
        private RadioButton insideRadioButton;
        private RadioButton atTheEndRadioButton;
		private System.ComponentModel.Container components = null;

		public InsertTypeStepControl()
		{
			InitializeComponent();
            // These lines replace the English placeholder texts set by InitializeComponent, so
            // they must run after it.
            insertTypeLabel.Text = Language.Quarino.INSERT_TYPE;
            atTheEndRadioButton.Text = Language.Quarino.AT_THE_END;
            beforeRadioButton.Text = Language.Common.BEFORE;
            afterRadioButton.Text = Language.Common.AFTER;
            insideRadioButton.Text = Language.Common.INSIDE;
            nextButton.Text = Language.Quarino.NEXT;
		}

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
		
		private void InitializeComponent()
        {
            this.insertTypeLabel = new Label();
            this.beforeRadioButton = new RadioButton();
            this.afterRadioButton = new RadioButton();
            this.insideRadioButton = new RadioButton();
            this.atTheEndRadioButton = new RadioButton();
            this.nextButton = new Button();
            this.SuspendLayout();
            // 
            // insertTypeLabel
            // 
            this.insertTypeLabel.Dock = DockStyle.Top;
            this.insertTypeLabel.Location = new Point(0, 0);
            this.insertTypeLabel.Name = "insertTypeLabel";
            this.insertTypeLabel.Size = new Size(120, 16);
            this.insertTypeLabel.TabIndex = 0;
            this.insertTypeLabel.Text = "Insert Type";
            // 
            // beforeRadioButton
            // 
            this.beforeRadioButton.FlatStyle = FlatStyle.Flat;
            this.beforeRadioButton.Location = new Point(8, 40);
            this.beforeRadioButton.Name = "beforeRadioButton";
            this.beforeRadioButton.Size = new Size(88, 16);
            this.beforeRadioButton.TabIndex = 1;
            this.beforeRadioButton.Text = "Before";
            // 
            // afterRadioButton
            // 
            this.afterRadioButton.FlatStyle = FlatStyle.Flat;
            this.afterRadioButton.Location = new Point(8, 56);
            this.afterRadioButton.Name = "afterRadioButton";
            this.afterRadioButton.Size = new Size(88, 16);
            this.afterRadioButton.TabIndex = 2;
            this.afterRadioButton.Text = "After";
            // 
            // insideRadioButton
            // 
            this.insideRadioButton.FlatStyle = FlatStyle.Flat;
            this.insideRadioButton.Location = new Point(8, 72);
            this.insideRadioButton.Name = "insideRadioButton";
            this.insideRadioButton.Size = new Size(88, 16);
            this.insideRadioButton.TabIndex = 3;
            this.insideRadioButton.Text = "Inside";
            // 
            // atTheEndRadioButton
            // 
            this.atTheEndRadioButton.Checked = true;
            this.atTheEndRadioButton.FlatStyle = FlatStyle.Flat;
            this.atTheEndRadioButton.Location = new Point(8, 16);
            this.atTheEndRadioButton.Name = "atTheEndRadioButton";
            this.atTheEndRadioButton.Size = new Size(88, 24);
            this.atTheEndRadioButton.TabIndex = 4;
            this.atTheEndRadioButton.TabStop = true;
            this.atTheEndRadioButton.Text = "At the End";
            // 
            // nextButton
            // 
            this.nextButton.BackColor = SystemColors.Control;
            this.nextButton.Dock = DockStyle.Bottom;
            this.nextButton.FlatStyle = FlatStyle.Popup;
            this.nextButton.Location = new Point(0, 96);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new Size(120, 32);
            this.nextButton.TabIndex = 5;
            this.nextButton.Text = "Next";
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // InsertTypeStepControl
            // 
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.atTheEndRadioButton);
            this.Controls.Add(this.insideRadioButton);
            this.Controls.Add(this.afterRadioButton);
            this.Controls.Add(this.beforeRadioButton);
            this.Controls.Add(this.insertTypeLabel);
            this.Name = "InsertTypeStepControl";
            this.Size = new Size(120, 128);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This field is static, so every instance shares it. Only nextButton_Click writes it, so a
        /// choice that is never confirmed with Next is not remembered.
        /// </summary>
        static private INSERT_TYPE m_lastInsertType = INSERT_TYPE.AT_THE_END;
        public event EventHandler NextClicked;
        public INSERT_TYPE InsertType
        {
            // The first checked button wins. If none is checked, the result falls back to
            // AT_THE_END.
            get
            {
                if (atTheEndRadioButton.Checked)
                {
                    return INSERT_TYPE.AT_THE_END;
                }
                else if (beforeRadioButton.Checked)
                {
                    return INSERT_TYPE.BEFORE;
                }
                else if (afterRadioButton.Checked)
                {
                    return INSERT_TYPE.AFTER;
                }
                else if (insideRadioButton.Checked)
                {
                    return INSERT_TYPE.INSIDE;
                }
                else
                {
                    return INSERT_TYPE.AT_THE_END;
                }
            }

        }

        /// <summary>
        /// All four buttons are cleared and only "at the end" is left enabled. Before and after are
        /// enabled only when an operation is selected. Inside is enabled only when the operation is
        /// a DrawOperationCollection; a null op fails that test too.
        /// </summary>
        public void SetSelectedDrawOperation(IDrawOperation op)
        {
            atTheEndRadioButton.Checked = false;
            atTheEndRadioButton.Enabled = true;
            afterRadioButton.Checked = false;
            afterRadioButton.Enabled = false;
            beforeRadioButton.Checked = false;
            beforeRadioButton.Enabled = false;
            insideRadioButton.Checked = false;
            insideRadioButton.Enabled = false;
            if (op != null)
            {
                afterRadioButton.Enabled = true;
                beforeRadioButton.Enabled = true;
            }

            if (op is DrawOperationCollection)
            {
                insideRadioButton.Enabled = true;
            }

            // The remembered choice is restored only if its button is still enabled. For example,
            // if the last choice was INSIDE and op is a single operation, the inside button is
            // disabled, so the chain falls to the else branch and checks "at the end". One button
            // is always left checked.
            if (m_lastInsertType == INSERT_TYPE.AT_THE_END)
            {
                atTheEndRadioButton.Checked = true;
            }
            else if (m_lastInsertType == INSERT_TYPE.AFTER && afterRadioButton.Enabled)
            {
                afterRadioButton.Checked = true;
            }
            else if (m_lastInsertType == INSERT_TYPE.BEFORE && beforeRadioButton.Enabled)
            {
                beforeRadioButton.Checked = true;
            }
            else if (m_lastInsertType == INSERT_TYPE.INSIDE && insideRadioButton.Enabled)
            {
                insideRadioButton.Checked = true;
            }
            else
            {
                atTheEndRadioButton.Checked = true;
            }
        }

        public string NextButtonText
        {
            set
            {
                nextButton.Text = value;
            }
            get
            {
                return nextButton.Text;
            }
        }
        private void nextButton_Click(object sender, System.EventArgs e)
        {
            // The choice is stored before the event is raised, so a later SetSelectedDrawOperation
            // call, even on a new instance, starts from it.
            m_lastInsertType = InsertType;
            if (NextClicked != null)
            {
                NextClicked(this, new System.EventArgs());
            }
        }
	}
}
