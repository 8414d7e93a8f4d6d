/*
 * A base modal dialog that lists actions in a three-column details ListView and leaves filling,
 * adding and deleting rows to subclasses through three virtual hooks. The form's Load event calls
 * RefreshData. The Add and Delete buttons call NewButtonPerformClick and DeleteButtonPerformClick.
 * Subclasses read the shared m_stickmanDocument and actionsListView. OK closes the dialog with
 * DialogResult.OK. Cancel, Escape or closing the window leaves any other result, which callers
 * treat as "discard".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace IxlaNex.GameLib
{
    public class ActionsForm : Form
    {
        /// <summary>
        /// Subclass hooks read this field, and Load runs RefreshData, so the StickmanDocument
        /// property has to be set before ShowDialog.
        /// </summary>
        protected StickmanDocument m_stickmanDocument;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button newButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        protected System.Windows.Forms.ListView actionsListView;

        public ActionsForm()
        {
            InitializeComponent();
            Icon = AppIcon.StickmanIcon;
            StickmanLayout.Colors.SetImportantButton(okButton);
        }

        public StickmanDocument StickmanDocument
        {
            set { m_stickmanDocument = value; }
            get { return m_stickmanDocument; }
        }

        /// <summary>
        /// Filled in by subclasses so that they rebuild actionsListView from their own data. It
        /// runs once on Load, and subclasses may call it again after each change.
        /// </summary>
        protected virtual void RefreshData()
        {
        }

        private void KeyActionsFormLoad(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // Only this path sets OK. Callers copy the edited data back only on OK, so every other
            // way of closing discards the edits.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ActionsListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete starts disabled in InitializeComponent and is enabled only while a row is
            // selected, so the delete hook normally runs with a selection.
            deleteButton.Enabled = actionsListView.SelectedItems.Count > 0;
        }

        protected virtual void NewButtonPerformClick()
        {
        }

        private void NewButtonClick(object sender, EventArgs e)
        {
            NewButtonPerformClick();
        }

        protected virtual void DeleteButtonPerformClick()
        {
        }

        private void DeleteButtonClick(object sender, EventArgs e)
        {
            DeleteButtonPerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.actionsListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.newButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // actionsListView
            // 
            this.actionsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.actionsListView.Location = new System.Drawing.Point(12, 12);
            this.actionsListView.Name = "actionsListView";
            this.actionsListView.Size = new System.Drawing.Size(376, 283);
            this.actionsListView.TabIndex = 0;
            this.actionsListView.UseCompatibleStateImageBehavior = false;
            this.actionsListView.View = System.Windows.Forms.View.Details;
            this.actionsListView.SelectedIndexChanged += new System.EventHandler(this.ActionsListViewSelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Key";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Caption";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Figure";
            this.columnHeader3.Width = 120;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cancelButton.Location = new System.Drawing.Point(313, 302);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.BackColor = System.Drawing.SystemColors.Control;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.okButton.Location = new System.Drawing.Point(232, 302);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // newButton
            // 
            this.newButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.newButton.BackColor = System.Drawing.SystemColors.Control;
            this.newButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.newButton.Location = new System.Drawing.Point(12, 301);
            this.newButton.Name = "newButton";
            this.newButton.Size = new System.Drawing.Size(75, 23);
            this.newButton.TabIndex = 4;
            this.newButton.Text = "Add...";
            this.newButton.UseVisualStyleBackColor = false;
            this.newButton.Click += new System.EventHandler(this.NewButtonClick);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteButton.BackColor = System.Drawing.SystemColors.Control;
            this.deleteButton.Enabled = false;
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.deleteButton.Location = new System.Drawing.Point(93, 301);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 5;
            this.deleteButton.Text = "Delete";
            this.deleteButton.UseVisualStyleBackColor = false;
            this.deleteButton.Click += new System.EventHandler(this.DeleteButtonClick);
            // 
            // ActionsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 337);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.newButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.actionsListView);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ActionsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Event Actions";
            this.Load += new System.EventHandler(this.KeyActionsFormLoad);
            this.ResumeLayout(false);

        }
    }
}
