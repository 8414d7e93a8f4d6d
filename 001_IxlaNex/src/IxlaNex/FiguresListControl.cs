/*
 * A Windows Forms user control that shows a sorted list of figures with add, add-local and delete
 * buttons. It keeps no figure data of its own. Each button click and each list selection change is
 * passed on as a plain event, with the control as sender. The owner answers by reading or editing
 * the list box exposed through StickmansListBox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	public class FiguresListControl : UserControl
	{
		internal Button addLocalButton;
		internal Label figuresLabel;
		internal ListBox stickmansListBox;
		internal Button addStickmanButton;
		internal Button deleteStickmanButton;
		public event EventHandler AddFigure;
		public event EventHandler AddLocalFigure;
		public event EventHandler DeleteFigure;
		public event EventHandler SelectedFigureChanged;

		private Container components = null;

		public FiguresListControl()
		{
			// Must run before the next lines, which use the label and button it creates.
			this.InitializeComponent();
			
			figuresLabel.Text = Language.Stickman.FIGURES;			
			StickmanLayout.Colors.SetImportantButton(addStickmanButton);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.addLocalButton = new System.Windows.Forms.Button();
			this.figuresLabel = new System.Windows.Forms.Label();
			this.stickmansListBox = new System.Windows.Forms.ListBox();
			this.addStickmanButton = new System.Windows.Forms.Button();
			this.deleteStickmanButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// addLocalButton
			// 
			this.addLocalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.addLocalButton.BackColor = System.Drawing.SystemColors.Control;
			this.addLocalButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.addLocalButton.Location = new System.Drawing.Point(64, 96);
			this.addLocalButton.Name = "addLocalButton";
			this.addLocalButton.Size = new System.Drawing.Size(32, 23);
			this.addLocalButton.TabIndex = 11;
			this.addLocalButton.Text = "...";
			this.addLocalButton.Click += new System.EventHandler(this.addLocalButton_Click);
			// 
			// figuresLabel
			// 
			this.figuresLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.figuresLabel.BackColor = System.Drawing.Color.Black;
			this.figuresLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.figuresLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.figuresLabel.ForeColor = System.Drawing.Color.White;
			this.figuresLabel.Location = new System.Drawing.Point(0, 0);
			this.figuresLabel.Name = "figuresLabel";
			this.figuresLabel.Size = new System.Drawing.Size(160, 16);
			this.figuresLabel.TabIndex = 8;
			this.figuresLabel.Text = "Figures";
			this.figuresLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// stickmansListBox
			// 
			this.stickmansListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.stickmansListBox.IntegralHeight = false;
			this.stickmansListBox.Location = new System.Drawing.Point(0, 16);
			this.stickmansListBox.Name = "stickmansListBox";
			this.stickmansListBox.Size = new System.Drawing.Size(160, 80);
			this.stickmansListBox.Sorted = true;
			this.stickmansListBox.TabIndex = 9;
			this.stickmansListBox.SelectedIndexChanged += new System.EventHandler(this.stickmansListBox_SelectedIndexChanged);
			// 
			// addStickmanButton
			// 
			this.addStickmanButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addStickmanButton.BackColor = System.Drawing.SystemColors.Control;
			this.addStickmanButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.addStickmanButton.Location = new System.Drawing.Point(0, 96);
			this.addStickmanButton.Name = "addStickmanButton";
			this.addStickmanButton.Size = new System.Drawing.Size(65, 23);
			this.addStickmanButton.TabIndex = 10;
			this.addStickmanButton.Text = "Add...";
			this.addStickmanButton.Click += new System.EventHandler(this.addStickmanButton_Click);
			// 
			// deleteStickmanButton
			// 
			this.deleteStickmanButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.deleteStickmanButton.BackColor = System.Drawing.SystemColors.Control;
			this.deleteStickmanButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.deleteStickmanButton.Location = new System.Drawing.Point(95, 96);
			this.deleteStickmanButton.Name = "deleteStickmanButton";
			this.deleteStickmanButton.Size = new System.Drawing.Size(65, 23);
			this.deleteStickmanButton.TabIndex = 12;
			this.deleteStickmanButton.Text = "Delete";
			this.deleteStickmanButton.Click += new System.EventHandler(this.deleteStickmanButton_Click);
			// 
			// FiguresListControl
			// 
			this.Controls.Add(this.addLocalButton);
			this.Controls.Add(this.figuresLabel);
			this.Controls.Add(this.stickmansListBox);
			this.Controls.Add(this.addStickmanButton);
			this.Controls.Add(this.deleteStickmanButton);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "FiguresListControl";
			this.Size = new System.Drawing.Size(160, 120);
			this.ResumeLayout(false);

		}
		#endregion

		private void addStickmanButton_Click(object sender, System.EventArgs e)
		{
			// The event carries empty arguments, so handlers must read any state they need from
			// the exposed controls.
			if (AddFigure != null)
				AddFigure(this, new EventArgs());
		}

		private void addLocalButton_Click(object sender, System.EventArgs e)
		{
			if (AddLocalFigure != null)
				AddLocalFigure(this, new EventArgs());
		}

		private void deleteStickmanButton_Click(object sender, System.EventArgs e)
		{
			if (DeleteFigure != null)
				DeleteFigure(this, new EventArgs());
		}

		public void SelectFirstOne()
		{
			// The guard keeps an empty list from throwing when index 0 is set. A change of index
			// raises SelectedFigureChanged through the list's handler.
			if (stickmansListBox.Items.Count > 0)
				stickmansListBox.SelectedIndex = 0;
		}

		#region Properties

		/// <summary>
		/// The list is sorted, so item indices follow the sort order, not the order of insertion.
		/// </summary>
		public ListBox StickmansListBox
		{
			get { return stickmansListBox; }
		}

		public Button AddFigureButton
		{
			get { return addStickmanButton; }
		}

		public Button AddLocalFigureButton
		{
			get { return addLocalButton; }
		}

		public Button DeleteFigureButton
		{
			get { return deleteStickmanButton; }
		}

		#endregion

		#region Events

		private void stickmansListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (SelectedFigureChanged != null)
				SelectedFigureChanged(this, new EventArgs());
		}

		#endregion
	}
}
