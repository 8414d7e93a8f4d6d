/*
 * Keeps a short list of recently selected variable names, shown newest first, and forwards a click
 * in that list to the application's variable-set control. PushVariable records a selection in a
 * queue capped at five names, and RefreshAllSelectNone rebuilds the list box from that queue. Two
 * flags stop the control's own list changes, and the selection it forwards, from feeding back into
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ExpressionLib;
using System.Collections;

namespace IxlaNex
{
	public class StackControl : UserControl
	{
		private ListBox stackListBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Oldest name at the front, newest at the back; the list box shows the names in reverse
		/// order.
		/// </summary>
		private Queue m_variables = new Queue();
		private IQuarino m_app;
		private Label recentSelectedLabel;
		/// <summary>
		/// False while the list box is changed in code, so SelectedIndexChanged does not forward
		/// that change.
		/// </summary>
		private bool m_userSelect = true;
        /// <summary>
        /// True while a user click is being forwarded; PushVariable and the SelectedVariable setter
        /// return at once while it is set.
        /// </summary>
        private bool m_isUpdating = false;

		public StackControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			recentSelectedLabel.Text = Language.Quarino.RECENT_SELECTED;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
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
			this.stackListBox	= new System.Windows.Forms.ListBox();
			this.recentSelectedLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// stackListBox
			// 
			this.stackListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.stackListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stackListBox.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.stackListBox.IntegralHeight = false;
			this.stackListBox.ItemHeight = 18;
			this.stackListBox.Location = new System.Drawing.Point(0, 23);
			this.stackListBox.Name = "stackListBox";
			this.stackListBox.Size = new System.Drawing.Size(150, 127);
			this.stackListBox.TabIndex = 0;
			this.stackListBox.SelectedIndexChanged += new System.EventHandler(this.stackListBox_SelectedIndexChanged);
			// 
			// recentSelectedLabel
			// 
			this.recentSelectedLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.recentSelectedLabel.Location = new System.Drawing.Point(0, 0);
			this.recentSelectedLabel.Name = "recentSelectedLabel";
			this.recentSelectedLabel.Size = new System.Drawing.Size(150, 23);
			this.recentSelectedLabel.TabIndex = 1;
			this.recentSelectedLabel.Text = "Recent Selected";
			// 
			// StackControl
			// 
			this.Controls.Add(this.stackListBox);
			this.Controls.Add(this.recentSelectedLabel);
			this.Name = "StackControl";
			this.ResumeLayout(false);

		}
		#endregion
		public event EventHandler SelectedVariableChanged;
		
		public IQuarino App
		{
			get { return m_app; }
			set { m_app = value; }
		}

		public void PushVariable(string var)
		{
			if (m_isUpdating) return;
			
			// The queue is rebuilt without names that no longer resolve and without var itself, so
			// var moves to the newest end; [a,b,d,e,c] pushing f gives six names and a is dropped.
			object[] varArr = m_variables.ToArray();
			//delete the doubled items
			m_variables.Clear();
			for (int i = 0; i < varArr.Length; i++)
			{
				if (m_app.QuarinoDocument.Calculator[(string)varArr[i]] != null)
					if (!((string)varArr[i]).Equals(var))
						m_variables.Enqueue(varArr[i]);
			}
			
			m_variables.Enqueue(var);
            if (m_variables.Count > 5) m_variables.Dequeue();
			
			RefreshAllSelectNone();
		}

        public void RefreshAllSelectNone()
        {
			m_userSelect = false;
			stackListBox.Items.Clear();
			m_userSelect = true;
			object[] items = m_variables.ToArray();
            ArrayList reverseList = new ArrayList();
            // Walks from newest to oldest so the list box shows the newest name first; names that
            // no longer resolve are skipped, and the queue is rebuilt from the rest in their
            // original order.
            for (int i = items.Length-1; i >= 0; i--)
			{
                string varName = (string)items[i];
                IVariable var = m_app.QuarinoDocument.Calculator.Variable(varName);
                if (var != null)
                {
                    stackListBox.Items.Add(varName);
                    reverseList.Add(varName);
                }
			}
            m_variables.Clear();
            for (int i = reverseList.Count - 1; i >= 0; i--)
			{
				m_variables.Enqueue(reverseList[i]);
			}
        }

		private void stackListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Raised for every index change, including changes made in code.
			if (SelectedVariableChanged != null) SelectedVariableChanged(this, new EventArgs());
			
			if (m_userSelect)
			{
                m_isUpdating = true;
                string variableName = this.SelectedVariable;
                m_app.VariableSetControl.SelectVariable(variableName, true);
				if (m_app.QuarinoDocument.Calculator[variableName] is PointElement)
				{
					m_app.RefreshGraphics();
				}
                m_isUpdating = false;
			}
		}

		public string SelectedVariable
		{
			get { return (string)this.stackListBox.SelectedItem; }
			set
			{
                if (m_isUpdating) return;
				m_userSelect = false;
                this.stackListBox.SelectedItem = value;
				m_userSelect = true;
			}
		}
	}
}
