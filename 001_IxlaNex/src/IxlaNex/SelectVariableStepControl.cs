/*
 * Lists the variables of a VariableSet, narrowed by type, by one excluded name and by a search
 * box, and reports a choice through NextClicked. RefreshData rebuilds the sorted list and
 * preselects RecommendVariable while the m_raiseEvents flag is cleared. That way only a user
 * selection or the Skip button raises NextClicked. Callers set VariableSet, and optionally
 * SelectType, NotVariable and RecommendVariable, before calling RefreshData. They then read
 * SelectedVariable in their NextClicked handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ExpressionLib;

namespace IxlaNex
{
	public class SelectVariableStepControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button clearButton;
		private System.Windows.Forms.TextBox searchTextBox;
		internal System.Windows.Forms.ListBox variableListBox;
		private System.Windows.Forms.Label selectVariableLabel;
		private Button skipButton;

		private Type        m_selectType;
		private VariableSet m_variableSet;
		/// <summary>
		/// Updated on every list selection change, including programmatic ones, and reset to null
		/// by Skip.
		/// </summary>
		private string      m_selectedVariable;
		private string      m_notVariable;
		private string      m_recommendVariable;

		private System.ComponentModel.Container components = null;

		public SelectVariableStepControl()
		{
			InitializeComponent();		
			selectVariableLabel.Text = Language.Quarino.SELECT_VARIABLE;
			clearButton.Text         = Language.Quarino.CLEAR;
			skipButton.Text          = Language.Quarino.SKIP;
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
			this.clearButton = new System.Windows.Forms.Button();
			this.searchTextBox = new System.Windows.Forms.TextBox();
			this.variableListBox = new System.Windows.Forms.ListBox();
			this.selectVariableLabel = new System.Windows.Forms.Label();
			this.skipButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// clearButton
			// 
			this.clearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.clearButton.BackColor = System.Drawing.SystemColors.Control;
			this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.clearButton.Location = new System.Drawing.Point(104, 16);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(56, 24);
			this.clearButton.TabIndex = 4;
			this.clearButton.Text = "Clear";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// searchTextBox
			// 
			this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.searchTextBox.Location = new System.Drawing.Point(0, 16);
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new System.Drawing.Size(104, 20);
			this.searchTextBox.TabIndex = 3;
			this.searchTextBox.Text = "";
			this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
			// 
			// variableListBox
			// 
			this.variableListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.variableListBox.IntegralHeight = false;
			this.variableListBox.Location = new System.Drawing.Point(0, 40);
			this.variableListBox.Name = "variableListBox";
			this.variableListBox.Size = new System.Drawing.Size(160, 112);
			this.variableListBox.Sorted = true;
			this.variableListBox.TabIndex = 5;
			this.variableListBox.SelectedIndexChanged += new System.EventHandler(this.variableListBox_SelectedIndexChanged);
			// 
			// selectVariableLabel
			// 
			this.selectVariableLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectVariableLabel.Location = new System.Drawing.Point(0, 0);
			this.selectVariableLabel.Name = "selectVariableLabel";
			this.selectVariableLabel.Size = new System.Drawing.Size(160, 16);
			this.selectVariableLabel.TabIndex = 7;
			this.selectVariableLabel.Text = "Select Variable";
			// 
			// skipButton
			// 
			this.skipButton.BackColor = System.Drawing.SystemColors.Control;
			this.skipButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.skipButton.Enabled = false;
			this.skipButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.skipButton.Location = new System.Drawing.Point(0, 153);
			this.skipButton.Name = "skipButton";
			this.skipButton.Size = new System.Drawing.Size(160, 23);
			this.skipButton.TabIndex = 8;
			this.skipButton.Text = "Skip";
			this.skipButton.Click += new System.EventHandler(this.skipButton_Click);
			// 
			// SelectVariableStepControl
			// 
			this.Controls.Add(this.skipButton);
			this.Controls.Add(this.selectVariableLabel);
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.searchTextBox);
			this.Controls.Add(this.variableListBox);
			this.Name = "SelectVariableStepControl";
			this.Size = new System.Drawing.Size(160, 176);
			this.ResumeLayout(false);

		}
		#endregion

		public event EventHandler NextClicked;

		public string SelectVariableText
		{
			get
			{
				return selectVariableLabel.Text;
			}
			set
			{
				selectVariableLabel.Text = value;
			}
		}

		public string RecommendVariable
		{
			get
			{
				return m_recommendVariable;
			}
			set
			{
				m_recommendVariable = value;
			}
		}
		
		public Type SelectType
		{
			get
			{
				return m_selectType;
			}
			set
			{
				m_selectType = value;
			}
		}

		public VariableSet VariableSet
		{
			get
			{
				return m_variableSet;
			}
			set
			{
				m_variableSet = value;
			}
		}

		public string NotVariable
		{
			get
			{
				return m_notVariable;
			}
			set
			{
				m_notVariable = value;
			}
		}

		public string SelectedVariable
		{
			get
			{
				return m_selectedVariable;
			}
		}

		/// <summary>
		/// Skip starts disabled in the designer, so a caller must set this to true to offer it.
		/// </summary>
		public bool EnableSkip
		{
			get
			{
				return skipButton.Enabled;
			}
			set
			{
				skipButton.Enabled = value;
			}
		}
	
		public void RefreshData()
		{
			string recommend = null;

			variableListBox.Items.Clear();				
			// Example: a search of " Foo bar " is trimmed and lowercased to "foo bar", prefixed to
			// "*foo bar", then becomes "*foo*bar" before it goes to Utils.Matches with the
			// lowercased name.
			string matchString = "*" + searchTextBox.Text.Trim().ToLower();
			matchString = matchString.Replace(" ","*");
			// VariableSet must have been assigned before this runs, as it is used without a null
			// check.
			IVariable[] variables = m_variableSet.GetVariables();
			foreach(IVariable var in variables)
			{
				// A null SelectType admits every variable; otherwise the runtime type must equal
				// it exactly, so derived types are left out.
				if (m_selectType == null || var.GetType() == m_selectType)
				{
					if (var.Name != m_notVariable)
					{
						if (Utils.Matches(var.Name.ToLower(), matchString))
						{
							if (m_recommendVariable != null && var.Name == m_recommendVariable)
							{
								recommend = var.Name;
							}
							variableListBox.Items.Add(var.Name);
						}
					}
				}
			}

			// Setting SelectedItem fires SelectedIndexChanged, and clearing the flag keeps the
			// preselected recommendation from raising NextClicked as if the user chose it. A null
			// recommend clears the selection.
			m_raiseEvents = false;
			variableListBox.SelectedItem = recommend;
			m_raiseEvents = true;
		}
		
		private void nextButton_Click(object sender, System.EventArgs e)
		{
			if (NextClicked != null) { NextClicked(this, new EventArgs()); }
		}

		private void searchTextBox_TextChanged(object sender, System.EventArgs e)
		{
			RefreshData();
		}
		
		private void clearButton_Click(object sender, System.EventArgs e)
		{
			// Emptying the box fires searchTextBox_TextChanged, which rebuilds the list with no
			// filter text.
			searchTextBox.Text = "";
		}

		private void variableListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stored before the flag is checked, so a programmatic preselection still shows
			// through SelectedVariable.
			m_selectedVariable = (string) variableListBox.SelectedItem;
						
			// send back an event to the parent form indicating that this panel is complete only if we are raising changed events
			if (m_selectedVariable != null && m_raiseEvents)
			{
				if (NextClicked != null) { NextClicked(this, new EventArgs()); }
			}
		}

		/// <summary>
		/// Cleared only for the duration of RefreshData's preselection.
		/// </summary>
		private bool m_raiseEvents = true;

		private void skipButton_Click(object sender, System.EventArgs e)
		{
			// NextClicked handlers can tell a skip from a selection by SelectedVariable being
			// null.
			m_selectedVariable = null;
			
			// send back an event to the parent form indicating that this panel is complete
			if (NextClicked != null) { NextClicked(this, new EventArgs()); }
		}
	}
}
