/*
 * A panel that lists expression exceptions under a title label. The list box is not bound to the
 * Exceptions collection. RefreshData must run after the collection is replaced or changed, and it
 * clears the list and re-adds every exception. Double-clicking a selected entry raises
 * GoToException with empty event arguments. A handler learns which exception was picked by reading
 * SelectedException. Focus changes on the control, label and list box all call UpdateLabel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using ExpressionLib;


namespace IxlaNex.Win32
{
    public class ExceptionControl : System.Windows.Forms.UserControl
    {
        #region Delegates

        public delegate void GoToExceptionEventHandler(object sender, EventArgs evt);

        #endregion
        #region GoToException

        public event GoToExceptionEventHandler GoToException;

        #endregion

        #region fields

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ListBox exceptionsListBox;
        internal System.Windows.Forms.Label exceptionsLabel;

        /// <summary>
        /// The collection starts out empty, so the list shows nothing until exceptions are supplied
        /// and RefreshData runs.
        /// </summary>
        ExpressionExceptionCollection m_exceptions = new ExpressionExceptionCollection();

        #endregion

        #region ctor

        public ExceptionControl()
        {
            InitializeComponent();

            this.GotFocus += new EventHandler(ExceptionControl_GotFocus);
            this.LostFocus += new EventHandler(ExceptionControl_LostFocus);
            exceptionsLabel.GotFocus += new EventHandler(exceptionsLabel_GotFocus);
            exceptionsLabel.LostFocus += new EventHandler(exceptionsLabel_LostFocus);
            exceptionsListBox.DoubleClick += new EventHandler(exceptionsListBox_DoubleClick);
            exceptionsListBox.GotFocus += new EventHandler(exceptionsListBox_GotFocus);
            exceptionsListBox.LostFocus += new EventHandler(exceptionsListBox_LostFocus);
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.exceptionsListBox = new System.Windows.Forms.ListBox();
            this.exceptionsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // exceptionsListBox
            // 
            this.exceptionsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.exceptionsListBox.IntegralHeight = false;
            this.exceptionsListBox.Location = new System.Drawing.Point(0, 16);
            this.exceptionsListBox.Name = "exceptionsListBox";
            this.exceptionsListBox.Size = new System.Drawing.Size(271, 71);
            this.exceptionsListBox.TabIndex = 0;
            this.exceptionsListBox.SelectedIndexChanged += new System.EventHandler(this.exceptionsListBox_SelectedIndexChanged);
            // 
            // exceptionsLabel
            // 
            this.exceptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.exceptionsLabel.BackColor = System.Drawing.Color.Black;
            this.exceptionsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.exceptionsLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exceptionsLabel.ForeColor = System.Drawing.Color.White;
            this.exceptionsLabel.Location = new System.Drawing.Point(0, 0);
            this.exceptionsLabel.Name = "exceptionsLabel";
            this.exceptionsLabel.Size = new System.Drawing.Size(272, 16);
            this.exceptionsLabel.TabIndex = 1;
            this.exceptionsLabel.Text = "Exceptions";
            this.exceptionsLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExceptionControl
            // 
            this.Controls.Add(this.exceptionsLabel);
            this.Controls.Add(this.exceptionsListBox);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ExceptionControl";
            this.Size = new System.Drawing.Size(272, 88);
            this.ResumeLayout(false);
        }

        #endregion

        #region properties

        /// <summary>
        /// Setting a new collection does not update the list box; call RefreshData afterward.
        /// </summary>
        public ExpressionExceptionCollection Exceptions
        {
            get
            {
                return this.m_exceptions;
            }
            set
            {
                this.m_exceptions = value;
            }
        }

        /// <summary>
        /// This returns null when nothing is selected. The cast relies on the list holding
        /// ExpressionException objects, which is what RefreshData adds.
        /// </summary>
        public ExpressionException SelectedException
        {
            get
            {
                if (exceptionsListBox.SelectedItem == null)
                    return null;

                return (ExpressionException)exceptionsListBox.SelectedItem;
            }
        }

        #endregion

        #region methods

        private void ExceptionControl_GotFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        public void UpdateLabel()
        {
        }

        private void ExceptionControl_LostFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void exceptionsLabel_GotFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void exceptionsLabel_LostFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void exceptionsListBox_GotFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void exceptionsListBox_LostFocus(object sender, EventArgs e)
        {
            UpdateLabel();
        }
        /// <summary>
        /// Clearing first keeps repeated calls from duplicating entries. The list box shows each
        /// exception by its ToString text.
        /// </summary>
        public void RefreshData()
        {
            exceptionsListBox.Items.Clear();

            foreach (ExpressionException exc in m_exceptions)
            {
                this.exceptionsListBox.Items.Add(exc);
            }
        }

        /// <summary>
        /// The event is raised only when an item is selected, so at that moment a handler reading
        /// SelectedException gets a value.
        /// </summary>
        private void exceptionsListBox_DoubleClick(object sender, EventArgs e)
        {
            if (exceptionsListBox.SelectedItem != null)
            {
                if (GoToException != null)
                    GoToException(this, new EventArgs());
            }
        }

        #endregion

        private void exceptionsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
