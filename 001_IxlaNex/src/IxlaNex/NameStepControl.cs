/*
 * A wizard step for entering a new variable name. The name is checked against the calculator's
 * naming rules and existing names on every change. Next is disabled while the name is empty,
 * invalid or taken. SetVariable must be called before the text can change, because validation
 * reads the calculator it stores. It fills in a suggested name. The Left/Right button steps the
 * name as a binary counter over its "left"/"right" words: the first word counts as the lowest
 * digit, "Right" is 1 and "Left" is 0.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
	public class NameStepControl : System.Windows.Forms.UserControl
	{
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Label newNameLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Button leftRightButton;
		private ExpressionLib.Calculator m_calculator;
        public event EventHandler NextClicked;

		private System.ComponentModel.Container components = null;

		public NameStepControl()
		{
			InitializeComponent();

            newNameLabel.Text = Language.Quarino.NEW_NAME;
            leftRightButton.Text = Language.Quarino.LEFT + "/" + Language.Quarino.RIGHT;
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
            this.newNameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.nextButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
            this.leftRightButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // newNameLabel
            // 
            this.newNameLabel.Dock = DockStyle.Top;
            this.newNameLabel.Location = new Point(0, 0);
            this.newNameLabel.Name = "newNameLabel";
            this.newNameLabel.Size = new Size(150, 23);
            this.newNameLabel.TabIndex = 0;
            this.newNameLabel.Text = "New Name";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.nameTextBox.Location = new Point(8, 24);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new Size(128, 20);
            this.nameTextBox.TabIndex = 1;
            this.nameTextBox.Text = "";
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // nextButton
            // 
            this.nextButton.BackColor = SystemColors.Control;
            this.nextButton.Dock = DockStyle.Bottom;
            this.nextButton.FlatStyle = FlatStyle.Popup;
            this.nextButton.Location = new Point(0, 118);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new Size(150, 32);
            this.nextButton.TabIndex = 2;
            this.nextButton.Text = "Next";
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // leftRightButton
            // 
            this.leftRightButton.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.leftRightButton.BackColor = SystemColors.Control;
            this.leftRightButton.FlatStyle = FlatStyle.Popup;
            this.leftRightButton.Location = new Point(8, 48);
            this.leftRightButton.Name = "leftRightButton";
            this.leftRightButton.Size = new Size(128, 23);
            this.leftRightButton.TabIndex = 3;
            this.leftRightButton.Text = "Left/Right";
            this.leftRightButton.Click += new System.EventHandler(this.leftRightButton_Click);
            // 
            // NameStepControl
            // 
            this.Controls.Add(this.leftRightButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.newNameLabel);
            this.Name = "NameStepControl";
            this.ResumeLayout(false);

        }

        private void nextButton_Click(object sender, System.EventArgs e)
        {
            if (NextClicked != null)
            {
                NextClicked(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// The error is cleared and Next enabled first. Then the first failing check, in order
        /// empty, invalid, taken, sets its message and disables Next. The checks use the trimmed
        /// text, the same value NewName returns.
        /// </summary>
        private void ValidateForm()
        {
            errorProvider.SetError(nameTextBox, null);
            nextButton.Enabled = true;

            string newName = nameTextBox.Text.Trim();
            if (newName == "")
            {
                errorProvider.SetError(nameTextBox, Language.Quarino.TYPE_A_NAME);
                nextButton.Enabled = false;
            }
            else if (!m_calculator.IsValidName(newName))
            {
                errorProvider.SetError(nameTextBox, Language.Quarino.INVALID_NAME_USE_LETTERS_A_TO_Z_EXAMPLE);
                nextButton.Enabled = false;
            }
            else if (m_calculator[newName] != null)
            {
                errorProvider.SetError(nameTextBox, Language.Quarino.NAME_IS_ALREADY_TAKEN + ".");
                nextButton.Enabled = false;
            }
        }

        private void nameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            ValidateForm();
        }

        public string NewNameText
        {
            set
            {
                newNameLabel.Text = value;
            }
            get
            {
                return newNameLabel.Text;
            }
        }

        public string NewName
        {
            get
            {
                return nameTextBox.Text.Trim();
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
        public void SetVariable(string variable, ExpressionLib.Calculator calculator)
        {
            // The calculator is stored before Text is set, because setting Text raises TextChanged
            // and so runs ValidateForm, which reads m_calculator.
            m_calculator = calculator;
            string baseName = Utils.GetBaseName(variable);
            nameTextBox.Text = calculator.GenerateNewName(baseName);
            // The suggestion is selected in full, so typing replaces it.
            nameTextBox.Select(0, nameTextBox.Text.Length);
        }

        private void leftRightButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            LeftRightMatch[] matches = FindLeftRight(name);
            nameTextBox.Text = BinaryCountLeftRight(name, matches);
        }

        /// <summary>
        /// Matches are read in ascending index order. Text between matches is copied unchanged. A
        /// "Right" becomes "Left" and the loop goes on, which is the carry. The first "Left"
        /// becomes "Right" and the loop stops, and the rest of the name is copied as is. Examples:
        /// "armLeft" becomes "armRight"; "RightLeftHand" becomes "LeftRightHand"; "RightRight"
        /// wraps to "LeftLeft". A name with neither word is returned unchanged.
        /// </summary>
        private string BinaryCountLeftRight(string name, LeftRightMatch[] matches)
        {
            string newName = "";
            int index = 0;
            for (int i = 0; i < matches.Length; i++)
            {
                if (matches[i].Index-index > 0)
                {
                    newName += name.Substring(index, matches[i].Index - index);
                }

                if (matches[i].IsLeft)
                {
                    // Only the first letter's case is kept, so "LEFT" becomes "Right".
                    if (matches[i].IsUpperCase)
                    {
                        newName += "Right";
                    }
                    else
                    {
                        newName += "right";
                    }
                    index = matches[i].Index + "Left".Length;
                    break;
                }
                else
                {
                    if (matches[i].IsUpperCase)
                    {
                        newName += "Left";
                    }
                    else
                    {
                        newName += "left";
                    }
                    index = matches[i].Index + "Right".Length;
                }
            }
            newName += name.Substring(index, name.Length-index);
            return newName;
        }

        private LeftRightMatch[] FindLeftRight(string name)
        {
            // The search runs on a lowercased copy, so matching ignores case. The case of each
            // match is then read from the original name at the same index.
            string lowerName = name.ToLower();
            ArrayList list = new ArrayList();
            int index = lowerName.IndexOf("left");
            while (index != -1)
            {
                list.Add(new LeftRightMatch(index, true, Char.IsUpper(name[index])));
                index = lowerName.IndexOf("left", index + "left".Length);
            }

            index = lowerName.IndexOf("right");
            while (index != -1)
            {
                list.Add(new LeftRightMatch(index, false, Char.IsUpper(name[index])));
                index = lowerName.IndexOf("right", index + "right".Length);
            }


            LeftRightMatch[] leftRightMatches = new LeftRightMatch[list.Count];
            list.CopyTo(leftRightMatches, 0);
            // Left and right matches are found in two separate passes, so they are sorted together
            // here by their position in the name.
            Array.Sort(leftRightMatches);
            return leftRightMatches;
        }

        private class LeftRightMatch : IComparable
        {
            private bool m_isUpperCase;
            private bool m_isLeft;
            private int m_index;


            public bool IsUpperCase
            {
                get
                {
                    return m_isUpperCase;
                }
            }

            public int Index
            {
                get
                {
                    return m_index;
                }
            }

            public bool IsLeft
            {
                get
                {
                    return m_isLeft;
                }
            }

            public LeftRightMatch(int index, bool isLeft, bool isUpperCase)
            {
                m_index = index;
                m_isLeft = isLeft;
                m_isUpperCase = isUpperCase;
            }

            public int CompareTo(object obj)
            {
                LeftRightMatch other = (LeftRightMatch)obj;
                if (other != null)
                {
                    // Negating other.CompareTo(this) gives ascending order by index.
                    return -other.m_index.CompareTo(m_index);
                }
                return 0;
            }
        }

	}
}
