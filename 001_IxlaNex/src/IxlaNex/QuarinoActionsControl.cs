/*
 * Arranges a horizontal row of columns inside a scrolling panel: a variable list first, an actions
 * list beside it, then any columns that the running action pushes. Choosing a variable rebuilds
 * the row and shows the actions list for that variable's calculator entry. Choosing an action
 * rebuilds the row, then creates and starts an action object that is handed this control so it can
 * push columns of its own. m_insertXPosition tracks where the next column goes, and m_controlStack
 * records pushed columns so ResetActionToControl can pop back to one. App must be set before a
 * variable is selected, because the lookup goes through it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{
    public class QuarinoActionsControl : System.Windows.Forms.UserControl
    {
        internal System.Windows.Forms.Label toolbarLabel;
        private System.Windows.Forms.Panel columnsPanel;

		private IQuarino m_app = null;

        /// <summary>
        /// Left edge, in the panel's scrolled content coordinates, where the next pushed column
        /// goes.
        /// </summary>
        private int m_insertXPosition = 0;
        private StackControl m_stackControl;
        private ActionsControl m_actionsControl;
        /// <summary>
        /// Columns added by PushControl, with the most recent on top.
        /// </summary>
        private Stack m_controlStack = new Stack();
        private IQuarinoAction m_currentAction = null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Places the two fixed columns with an 8-pixel gap: if the variable list is 150 wide, the
		/// actions list starts at 158 and the first pushed column starts at 158 plus its width plus
		/// 8.
		/// </summary>
		public QuarinoActionsControl()
		{
			InitializeComponent();

            m_stackControl = new StackControl();
            m_stackControl.Left = 0;
            m_stackControl.Top = 0;
            m_stackControl.Height = columnsPanel.Height - 8;
            m_stackControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
            this.columnsPanel.Controls.Add(m_stackControl);
            m_stackControl.SelectedVariableChanged += new EventHandler(m_stackControl_SelectedVariableChanged);

            m_actionsControl = new ActionsControl();
            m_actionsControl.Left = m_stackControl.Left + m_stackControl.Width + 8;
            m_actionsControl.Top = 0;
            m_actionsControl.Height = columnsPanel.Height - 8;
            m_actionsControl.Visible = false;
            this.columnsPanel.Controls.Add(m_actionsControl);
            m_actionsControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
            m_actionsControl.SelectedActionChanged += new EventHandler(m_actionsControl_SelectedActionChanged);

            m_insertXPosition = m_actionsControl.Left + m_actionsControl.Width + 8;

            toolbarLabel.Text = Language.Stickman.ACTIONS;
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.toolbarLabel = new System.Windows.Forms.Label();
            this.columnsPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // toolbarLabel
            // 
            this.toolbarLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.toolbarLabel.BackColor = System.Drawing.Color.Black;
            this.toolbarLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.toolbarLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.toolbarLabel.ForeColor = System.Drawing.Color.White;
            this.toolbarLabel.Location = new System.Drawing.Point(0, 0);
            this.toolbarLabel.Name = "toolbarLabel";
            this.toolbarLabel.Size = new System.Drawing.Size(544, 16);
            this.toolbarLabel.TabIndex = 2;
            this.toolbarLabel.Text = "Actions";
            this.toolbarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // columnsPanel
            // 
            this.columnsPanel.AutoScroll = true;
            this.columnsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.columnsPanel.Location = new System.Drawing.Point(8, 24);
            this.columnsPanel.Name = "columnsPanel";
            this.columnsPanel.Size = new System.Drawing.Size(528, 152);
            this.columnsPanel.TabIndex = 3;
            // 
            // QuarinoActionsControl
            // 
            this.Controls.Add(this.columnsPanel);
            this.Controls.Add(this.toolbarLabel);
            this.Name = "QuarinoActionsControl";
            this.Size = new System.Drawing.Size(536, 184);
            this.ResumeLayout(false);

        }
		#endregion

        public IQuarino App
        {
            get { return m_app; }
            set 
            {
                m_app = value;
                m_stackControl.App = m_app;
                m_actionsControl.App = m_app;
            }
        }

        /// <summary>
        /// The selection is set last, after the row is rebuilt, so the new variable ends up
        /// selected.
        /// </summary>
        public void AddVariable(string var)
        {
            m_stackControl.PushVariable(var);
            RefreshActions();
            ResetControls();
            m_stackControl.SelectedVariable = var;
        }

        private void m_stackControl_SelectedVariableChanged(object sender, EventArgs e)
        {
            ResetControls();
            RefreshActions();
        }

        /// <summary>
        /// With no selected variable the actions column is hidden. Otherwise its variable is looked
        /// up by name in the document's calculator.
        /// </summary>
        private void RefreshActions()
        {
            if (m_stackControl.SelectedVariable == null)
            {
                m_actionsControl.Visible = false;
            }
            else
            {
                m_actionsControl.Visible = true;
                m_actionsControl.SelectedVariable = 
                    m_app.QuarinoDocument.Calculator[m_stackControl.SelectedVariable];
            }
        }

        /// <summary>
        /// Clearing the panel and re-adding only the two fixed columns drops every pushed column
        /// and moves the insert position back to just right of the actions list.
        /// </summary>
        private void ResetControls()
        {
            this.columnsPanel.Controls.Clear();
            // The lists are fitted again to the panel's inside, so a column re-added under a
            // scroll bar does not hang below it and grow the scrolled area at each reset.
            m_stackControl.Height = m_actionsControl.Height = columnsPanel.ClientSize.Height - 8;
            this.columnsPanel.Controls.Add(m_stackControl);
            m_actionsControl.Left = m_stackControl.Left + m_stackControl.Width + 8;
            this.columnsPanel.Controls.Add(m_actionsControl);

            m_insertXPosition = m_actionsControl.Left + m_actionsControl.Width + 8;
        }

        /// <summary>
        /// Drops the current action and the actions list's variable before rebuilding. It then
        /// reloads the variable list with nothing selected, so RefreshActions hides the actions
        /// column.
        /// </summary>
        public void RefreshData()
        {
            m_currentAction = null;
            m_actionsControl.SelectedVariable = null;

            ResetControls();
            m_stackControl.RefreshAllSelectNone();
            RefreshActions();
        }

        private void m_actionsControl_SelectedActionChanged(object sender, EventArgs e)
        {
            ResetControls();
            RefreshSelectedAction();
        }

        /// <summary>
        /// Adding DisplayRectangle.X turns the content position into a client position. For
        /// example, when the panel is scrolled 100 to the right, X is -100, so an insert position
        /// of 400 gives Left 300 and the column still lands after the last one.
        /// </summary>
        public void PushControl(Control control)
        {
            control.Left = this.columnsPanel.DisplayRectangle.X + m_insertXPosition;
            control.Top = 0;
            control.Height = columnsPanel.Height - 8;
            control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
            this.columnsPanel.Controls.Add(control);
            m_insertXPosition += control.Width + 8;

            m_controlStack.Push(control);

            columnsPanel.ScrollControlIntoView(control);
        }

        /// <summary>
        /// Pops and removes each column pushed after the given one, giving back its width plus the
        /// gap. The given control stays in place and must be on the stack.
        /// </summary>
        public void ResetActionToControl(Control control)
        {
            while (m_controlStack.Peek() != control)
            {
                Control c = (Control)m_controlStack.Pop();
                m_insertXPosition -= c.Width + 8;
                this.columnsPanel.Controls.Remove(c);
            }
        }

        /// <summary>
        /// CreateAction may return null, and then nothing starts. The action gets this control and
        /// the variable name before StartAction so it can push columns at once.
        /// </summary>
        private void RefreshSelectedAction()
        {
            m_currentAction = m_actionsControl.CreateAction();
            if (m_currentAction != null)
            {
                m_currentAction.QuarinoActionsControl = this;
                m_currentAction.SelectedVariable = m_actionsControl.SelectedVariable.Name;
                m_currentAction.StartAction();
            }
        }
    }
}
