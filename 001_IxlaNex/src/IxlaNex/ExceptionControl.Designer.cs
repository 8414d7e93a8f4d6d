using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ExpressionLib;

namespace IxlaNex
{
    public class ExceptionControl : System.Windows.Forms.UserControl
    {
        public delegate void GoToExceptionEventHandler(object sender, System.EventArgs evt);

        private System.ComponentModel.IContainer components = null;

        internal System.Windows.Forms.ListBox exceptionsListBox;
        internal System.Windows.Forms.Label exceptionsLabel;

        private GoToExceptionEventHandler gv;

        private ExpressionExceptionCollection m_exceptions = new ExpressionExceptionCollection();

        public ExceptionControl()
        {
            InitializeComponent();

            this.GotFocus += this.ExceptionControl_GotFocus;
            this.LostFocus += this.ExceptionControl_LostFocus;
            ((System.Windows.Forms.Control)this.exceptionsLabel).GotFocus += this.exceptionsLabel_GotFocus;
            ((System.Windows.Forms.Control)this.exceptionsLabel).LostFocus += this.exceptionsLabel_LostFocus;
            ((System.Windows.Forms.Control)this.exceptionsListBox).DoubleClick += this.exceptionsListBox_DoubleClick;
            ((System.Windows.Forms.Control)this.exceptionsListBox).GotFocus += this.exceptionsListBox_GotFocus;
            ((System.Windows.Forms.Control)this.exceptionsListBox).LostFocus += this.exceptionsListBox_LostFocus;
        }

        //UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if ((disposing))
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Initializes the controls of the UI and sets up the control parameters
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.exceptionsListBox = new System.Windows.Forms.ListBox();
            this.exceptionsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //exceptionsListBox
            //
            ((System.Windows.Forms.Control)this.exceptionsListBox).Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.exceptionsListBox.IntegralHeight = false;
            ((System.Windows.Forms.Control)this.exceptionsListBox).Location = new System.Drawing.Point(0, 16);
            ((System.Windows.Forms.Control)this.exceptionsListBox).Name = "exceptionsListBox";
            ((System.Windows.Forms.Control)this.exceptionsListBox).Size = new System.Drawing.Size(271, 71);
            ((System.Windows.Forms.Control)this.exceptionsListBox).TabIndex = 0;
            this.exceptionsListBox.SelectedIndexChanged += this.exceptionsListBox_SelectedIndexChanged;
            //
            //exceptionsLabel
            //
            ((System.Windows.Forms.Control)this.exceptionsLabel).Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            ((System.Windows.Forms.Control)this.exceptionsLabel).BackColor = Color.Black;
            this.exceptionsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.Windows.Forms.Control)this.exceptionsLabel).Font = new System.Drawing.Font("Verdana", (float)(8.25F), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)(0));
            ((System.Windows.Forms.Control)this.exceptionsLabel).ForeColor = Color.White;
            ((System.Windows.Forms.Control)this.exceptionsLabel).Location = new System.Drawing.Point(0, 0);
            ((System.Windows.Forms.Control)this.exceptionsLabel).Name = "exceptionsLabel";
            ((System.Windows.Forms.Control)this.exceptionsLabel).Size = new System.Drawing.Size(272, 16);
            ((System.Windows.Forms.Control)this.exceptionsLabel).TabIndex = 1;
            ((System.Windows.Forms.Control)this.exceptionsLabel).Text = "Exceptions";
            this.exceptionsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            //ExceptionControl
            //
            this.Controls.Add((System.Windows.Forms.Control)this.exceptionsLabel);
            this.Controls.Add((System.Windows.Forms.Control)this.exceptionsListBox);
            this.Font = new System.Drawing.Font("Verdana", (float)(8.25F), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(0));
            this.Name = "ExceptionControl";
            ((System.Windows.Forms.Control)this).Size = new System.Drawing.Size(272, 88);
            this.ResumeLayout(false);
        }

        public event GoToExceptionEventHandler GoToException
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { gv = (GoToExceptionEventHandler)System.Delegate.Combine(gv, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { gv = (GoToExceptionEventHandler)System.Delegate.Remove(gv, value); }
        }

        public ExpressionExceptionCollection Exceptions
        {
            get { return m_exceptions; }
            set { m_exceptions = value; }
        }

        public ExpressionException SelectedException
        {
            get
            {
                if ((exceptionsListBox.SelectedItem == null))
                {
                    return null;
                }
                else
                {
                    return (ExpressionException)this.exceptionsListBox.SelectedItem;
                }
            }
        }

        private void ExceptionControl_GotFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        public void UpdateLabel()
        {

        }

        private void ExceptionControl_LostFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        private void exceptionsLabel_GotFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        private void exceptionsLabel_LostFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        private void exceptionsListBox_GotFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        private void exceptionsListBox_LostFocus(object sender, System.EventArgs e)
        {
            this.UpdateLabel();
        }

        public void RefreshData()
        {
            this.exceptionsListBox.Items.Clear();
            foreach (ExpressionException exception in m_exceptions)
            {
                this.exceptionsListBox.Items.Add(exception);
            }
        }

        // Raises a "GoToException" event when an exception in the list is double clicked.
        private void exceptionsListBox_DoubleClick(object sender, System.EventArgs e)
        {
            if (exceptionsListBox.SelectedItem != null & gv != null)
            {
                gv(this, new System.EventArgs());
            }
        }

        // Performs no tasks.
        private void exceptionsListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

    }

}
