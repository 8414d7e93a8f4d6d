/*
 * Dialog with two numeric fields, each from 0 to 1,000,000, for a start frame and an end frame.
 * StartFrame and EndFrame read and write them as ints, and the two buttons close the dialog with
 * OK or Cancel.
 */
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
    /// <summary>
    /// Asks for the start and end frame of a figure's interval.
    /// </summary>
    public class IntervalForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label startLabel;
        private System.Windows.Forms.Label endLabel;
        private System.Windows.Forms.NumericUpDown startNumeric;
        private System.Windows.Forms.NumericUpDown endNumeric;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        public IntervalForm()
        {
            InitializeComponent();
            Icon = AppIcon.StickmanIcon;
        }

        public int StartFrame
        {
            get { return (int)startNumeric.Value; }
            // A value outside 0 to 1,000,000 makes NumericUpDown throw
            // ArgumentOutOfRangeException.
            set { startNumeric.Value = value; }
        }

        public int EndFrame
        {
            get { return (int)endNumeric.Value; }
            set { endNumeric.Value = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton also let Enter and Escape close the dialog with OK or
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.startLabel = new System.Windows.Forms.Label();
            this.endLabel = new System.Windows.Forms.Label();
            this.startNumeric = new System.Windows.Forms.NumericUpDown();
            this.endNumeric = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.startNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // startLabel
            // 
            this.startLabel.Location = new System.Drawing.Point(12, 14);
            this.startLabel.Name = "startLabel";
            this.startLabel.Size = new System.Drawing.Size(80, 20);
            this.startLabel.Text = "Start frame:";
            // 
            // startNumeric
            // 
            this.startNumeric.Location = new System.Drawing.Point(100, 12);
            this.startNumeric.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.startNumeric.Name = "startNumeric";
            this.startNumeric.Size = new System.Drawing.Size(100, 20);
            this.startNumeric.TabIndex = 0;
            // 
            // endLabel
            // 
            this.endLabel.Location = new System.Drawing.Point(12, 42);
            this.endLabel.Name = "endLabel";
            this.endLabel.Size = new System.Drawing.Size(80, 20);
            this.endLabel.Text = "End frame:";
            // 
            // endNumeric
            // 
            this.endNumeric.Location = new System.Drawing.Point(100, 40);
            this.endNumeric.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.endNumeric.Name = "endNumeric";
            this.endNumeric.Size = new System.Drawing.Size(100, 20);
            this.endNumeric.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(44, 74);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(125, 74);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            // 
            // IntervalForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(212, 109);
            this.Controls.Add(this.startLabel);
            this.Controls.Add(this.startNumeric);
            this.Controls.Add(this.endLabel);
            this.Controls.Add(this.endNumeric);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IntervalForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Interval";
            ((System.ComponentModel.ISupportInitialize)(this.startNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endNumeric)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
