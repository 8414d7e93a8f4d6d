/*
 * Edits the pens, brushes, colors, texts, numbers and z orders of the QuarinoDocument assigned
 * through Doc, and shows a live preview of that document in the box. Load fills one list per kind,
 * but only with elements that no reference drives. Selecting an item loads its value into the
 * matching editor control, and that control's change handler writes the value back into m_doc and
 * repaints. box_Paint recomputes the affected references, then draws the document and the camera
 * tool into a back buffer; a 50 ms timer advances the shared time server and repaints.
 * ApplyChangesTo later copies the edited values by variable name into another document. Doc must
 * be set before the form loads, because Load reads m_doc.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using System.Windows.Forms;

namespace IxlaNex
{
	public partial class EditStickmanForm : System.Windows.Forms.Form, IxlaNex.IBaseApp
	{
		internal System.Windows.Forms.PictureBox box;
		internal System.Windows.Forms.GroupBox pensGroupBox;
		internal System.Windows.Forms.ListBox pensListBox;
		internal System.Windows.Forms.GroupBox brushGroupBox;
		internal System.Windows.Forms.ListBox brushListBox;
		internal System.Windows.Forms.GroupBox textGroupBox;
		internal System.Windows.Forms.ListBox textListBox;
		internal System.Windows.Forms.TextBox textTextBox;
		internal System.Windows.Forms.GroupBox colorGroupBox;
		internal System.Windows.Forms.ListBox colorsListBox;
		internal System.Windows.Forms.Button editFontButton;
		internal System.Windows.Forms.ListBox numberListBox;
		internal System.Windows.Forms.Button cancel;
		internal System.Windows.Forms.GroupBox valuesGroupBox;
		private System.Windows.Forms.Button pensButton;
		private System.Windows.Forms.Button brushesButton;
		private System.Windows.Forms.Button colorsButton;
		private System.Windows.Forms.Button textButton;
		private System.Windows.Forms.Button numbersButton;
		private System.Windows.Forms.Button resetCameraButton;
		private IxlaNex.PenControl penControl;
		private System.Windows.Forms.TextBox numberTextBox;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Camera matrix for the preview. The CameraTool started in Load holds this same instance,
		/// and box_Paint multiplies it into the drawing transform.
		/// </summary>
		private IxlaNex.MatrixElement m_cam = new MatrixElement();
        /// <summary>
        /// Clock handed to the document by the Doc setter. Load sets Start, each timer tick moves
        /// Current into Previous, and box_Paint passes Time to the renderer.
        /// </summary>
        private QuarinoTimeServer m_timeServer = new QuarinoTimeServer();
		private IxlaNex.ColorControl brushColor;
		private IxlaNex.ColorControl colorColor;
		/// <summary>
		/// Its only effect is appending " (TESTING)" to the title in Load, so it must be set before
		/// the form loads.
		/// </summary>
		private bool m_testing = false;
		private System.Windows.Forms.Button zorderButton;
		private System.Windows.Forms.GroupBox zorderGroupBox;
		private System.Windows.Forms.ListBox zorderListBox;
		private System.Windows.Forms.Button zorderMoveFirstButton;
		private System.Windows.Forms.Button zorderMoveLastButton;
		private System.Windows.Forms.Button zorderMoveBackwardButton;
		private System.Windows.Forms.Button zorderMoveForwardButton;
		private System.Windows.Forms.ListBox zorderItemsListBox;
		private System.Windows.Forms.Button zorderResetDefaultButton;
		/// <summary>
		/// List entry that keeps the raw variable name for lookups in the calculator, while
		/// ToString supplies the friendlier text the list box displays.
		/// </summary>
		class VariableListItem
		{
			private string m_variable;
			public string Variable { get { return m_variable; } set { m_variable = value; } }
			public VariableListItem(string variable)
			{
				m_variable = variable;
			}
			public override string ToString()
			{
				return Utils.ToEasyName(m_variable);
			}
		}
		/// <summary>
		/// The z-order entry that RefreshZOrderItems listed last time; the child selection is kept
		/// only while this entry stays the same.
		/// </summary>
		private VariableListItem oldZorderItem = null;

		internal System.Windows.Forms.Button okButton;
		public EditStickmanForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private ToolManager m_toolManager;
		private IxlaNex.QuarinoDocument m_doc;
		/// <summary>
		/// Off-screen image that box_Paint draws into; it is rebuilt whenever the box size changes.
		/// </summary>
		private Bitmap m_backBuffer = null;

		private System.ComponentModel.IContainer components = null;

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Every group box sits at (120,0) with the same size, so they overlap and
		/// RefreshGroupBoxes shows one at a time. The timer starts enabled at 50 ms, which gives
		/// about 20 repaints a second.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditStickmanForm));
			this.box = new System.Windows.Forms.PictureBox();
			this.pensGroupBox = new System.Windows.Forms.GroupBox();
			this.penControl = new IxlaNex.PenControl();
			this.pensListBox = new System.Windows.Forms.ListBox();
			this.brushGroupBox = new System.Windows.Forms.GroupBox();
			this.brushColor = new IxlaNex.ColorControl();
			this.brushListBox = new System.Windows.Forms.ListBox();
			this.textGroupBox = new System.Windows.Forms.GroupBox();
			this.editFontButton = new System.Windows.Forms.Button();
			this.textTextBox = new System.Windows.Forms.TextBox();
			this.textListBox = new System.Windows.Forms.ListBox();
			this.colorGroupBox = new System.Windows.Forms.GroupBox();
			this.colorsListBox = new System.Windows.Forms.ListBox();
			this.colorColor = new IxlaNex.ColorControl();
			this.valuesGroupBox = new System.Windows.Forms.GroupBox();
			this.numberTextBox = new System.Windows.Forms.TextBox();
			this.numberListBox = new System.Windows.Forms.ListBox();
			this.cancel = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.pensButton = new System.Windows.Forms.Button();
			this.brushesButton = new System.Windows.Forms.Button();
			this.colorsButton = new System.Windows.Forms.Button();
			this.textButton = new System.Windows.Forms.Button();
			this.numbersButton = new System.Windows.Forms.Button();
			this.resetCameraButton = new System.Windows.Forms.Button();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.zorderButton = new System.Windows.Forms.Button();
			this.zorderGroupBox = new System.Windows.Forms.GroupBox();
			this.zorderResetDefaultButton = new System.Windows.Forms.Button();
			this.zorderItemsListBox = new System.Windows.Forms.ListBox();
			this.zorderMoveForwardButton = new System.Windows.Forms.Button();
			this.zorderMoveBackwardButton = new System.Windows.Forms.Button();
			this.zorderMoveLastButton = new System.Windows.Forms.Button();
			this.zorderMoveFirstButton = new System.Windows.Forms.Button();
			this.zorderListBox = new System.Windows.Forms.ListBox();
			this.pensGroupBox.SuspendLayout();
			this.brushGroupBox.SuspendLayout();
			this.textGroupBox.SuspendLayout();
			this.colorGroupBox.SuspendLayout();
			this.valuesGroupBox.SuspendLayout();
			this.zorderGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// box
			// 
			this.box.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.box.BackColor = System.Drawing.Color.White;
			this.box.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.box.Location = new System.Drawing.Point(8, 256);
			this.box.Name = "box";
			this.box.Size = new System.Drawing.Size(528, 192);
			this.box.TabIndex = 0;
			this.box.TabStop = false;
			this.box.Paint += new System.Windows.Forms.PaintEventHandler(this.box_Paint);
			// 
			// pensGroupBox
			// 
			this.pensGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pensGroupBox.Controls.Add(this.penControl);
			this.pensGroupBox.Controls.Add(this.pensListBox);
			this.pensGroupBox.Location = new System.Drawing.Point(120, 0);
			this.pensGroupBox.Name = "pensGroupBox";
			this.pensGroupBox.Size = new System.Drawing.Size(416, 248);
			this.pensGroupBox.TabIndex = 1;
			this.pensGroupBox.TabStop = false;
			this.pensGroupBox.Text = "Pens";
			// 
			// penControl
			// 
			this.penControl.Enabled = false;
			this.penControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.penControl.Location = new System.Drawing.Point(112, 8);
			this.penControl.Name = "penControl";
			this.penControl.Size = new System.Drawing.Size(296, 232);
			this.penControl.TabIndex = 4;
			this.penControl.PenChanged += new System.EventHandler(this.penControl_PenChanged);
			// 
			// pensListBox
			// 
			this.pensListBox.IntegralHeight = false;
			this.pensListBox.Location = new System.Drawing.Point(8, 16);
			this.pensListBox.Name = "pensListBox";
			this.pensListBox.Size = new System.Drawing.Size(96, 224);
			this.pensListBox.Sorted = true;
			this.pensListBox.TabIndex = 2;
			this.pensListBox.SelectedIndexChanged += new System.EventHandler(this.pensListBox_SelectedIndexChanged);
			// 
			// brushGroupBox
			// 
			this.brushGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.brushGroupBox.Controls.Add(this.brushColor);
			this.brushGroupBox.Controls.Add(this.brushListBox);
			this.brushGroupBox.Location = new System.Drawing.Point(120, 0);
			this.brushGroupBox.Name = "brushGroupBox";
			this.brushGroupBox.Size = new System.Drawing.Size(416, 248);
			this.brushGroupBox.TabIndex = 4;
			this.brushGroupBox.TabStop = false;
			this.brushGroupBox.Text = "Brushes";
			// 
			// brushColor
			// 
			this.brushColor.Color = System.Drawing.Color.FromArgb(0, 0, 0, 0);
			this.brushColor.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.brushColor.Location = new System.Drawing.Point(112, 8);
			this.brushColor.Name = "brushColor";
			this.brushColor.Size = new System.Drawing.Size(296, 224);
			this.brushColor.TabIndex = 4;
			this.brushColor.ColorChanged += new System.EventHandler(this.brushColor_ColorChanged);
			// 
			// brushListBox
			// 
			this.brushListBox.IntegralHeight = false;
			this.brushListBox.Location = new System.Drawing.Point(8, 16);
			this.brushListBox.Name = "brushListBox";
			this.brushListBox.Size = new System.Drawing.Size(96, 224);
			this.brushListBox.Sorted = true;
			this.brushListBox.TabIndex = 2;
			this.brushListBox.SelectedIndexChanged += new System.EventHandler(this.brushListBox_SelectedIndexChanged);
			// 
			// textGroupBox
			// 
			this.textGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textGroupBox.Controls.Add(this.editFontButton);
			this.textGroupBox.Controls.Add(this.textTextBox);
			this.textGroupBox.Controls.Add(this.textListBox);
			this.textGroupBox.Location = new System.Drawing.Point(120, 0);
			this.textGroupBox.Name = "textGroupBox";
			this.textGroupBox.Size = new System.Drawing.Size(416, 248);
			this.textGroupBox.TabIndex = 5;
			this.textGroupBox.TabStop = false;
			this.textGroupBox.Text = "Text";
			// 
			// editFontButton
			// 
			this.editFontButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.editFontButton.BackColor = System.Drawing.SystemColors.Control;
			this.editFontButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.editFontButton.Location = new System.Drawing.Point(96, 216);
			this.editFontButton.Name = "editFontButton";
			this.editFontButton.Size = new System.Drawing.Size(312, 23);
			this.editFontButton.TabIndex = 5;
			this.editFontButton.Text = "Edit Font...";
			this.editFontButton.Click += new System.EventHandler(this.editFontButton_Click);
			// 
			// textTextBox
			// 
			this.textTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textTextBox.Location = new System.Drawing.Point(96, 19);
			this.textTextBox.Multiline = true;
			this.textTextBox.Name = "textTextBox";
			this.textTextBox.Size = new System.Drawing.Size(312, 197);
			this.textTextBox.TabIndex = 3;
			this.textTextBox.Text = "";
			this.textTextBox.TextChanged += new System.EventHandler(this.textTextBox_TextChanged);
			// 
			// textListBox
			// 
			this.textListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Bottom));
			this.textListBox.IntegralHeight = false;
			this.textListBox.Location = new System.Drawing.Point(8, 19);
			this.textListBox.Name = "textListBox";
			this.textListBox.Size = new System.Drawing.Size(88, 213);
			this.textListBox.Sorted = true;
			this.textListBox.TabIndex = 2;
			this.textListBox.SelectedIndexChanged += new System.EventHandler(this.textListBox_SelectedIndexChanged);
			// 
			// colorGroupBox
			// 
			this.colorGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.colorGroupBox.Controls.Add(this.colorsListBox);
			this.colorGroupBox.Controls.Add(this.colorColor);
			this.colorGroupBox.Location = new System.Drawing.Point(120, 0);
			this.colorGroupBox.Name = "colorGroupBox";
			this.colorGroupBox.Size = new System.Drawing.Size(416, 248);
			this.colorGroupBox.TabIndex = 6;
			this.colorGroupBox.TabStop = false;
			this.colorGroupBox.Text = "Colors";
			// 
			// colorsListBox
			// 
			this.colorsListBox.IntegralHeight = false;
			this.colorsListBox.Location = new System.Drawing.Point(8, 16);
			this.colorsListBox.Name = "colorsListBox";
			this.colorsListBox.Size = new System.Drawing.Size(96, 224);
			this.colorsListBox.Sorted = true;
			this.colorsListBox.TabIndex = 2;
			this.colorsListBox.SelectedIndexChanged += new System.EventHandler(this.colorsListBox_SelectedIndexChanged);
			// 
			// colorColor
			// 
			this.colorColor.Color = System.Drawing.Color.FromArgb(0, 0, 0, 0);
			this.colorColor.Enabled = false;
			this.colorColor.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.colorColor.Location = new System.Drawing.Point(112, 8);
			this.colorColor.Name = "colorColor";
			this.colorColor.Size = new System.Drawing.Size(296, 224);
			this.colorColor.TabIndex = 5;
			this.colorColor.ColorChanged += new System.EventHandler(this.colorColor_ColorChanged);
			// 
			// valuesGroupBox
			// 
			this.valuesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.valuesGroupBox.Controls.Add(this.numberTextBox);
			this.valuesGroupBox.Controls.Add(this.numberListBox);
			this.valuesGroupBox.Location = new System.Drawing.Point(120, 0);
			this.valuesGroupBox.Name = "valuesGroupBox";
			this.valuesGroupBox.Size = new System.Drawing.Size(416, 248);
			this.valuesGroupBox.TabIndex = 5;
			this.valuesGroupBox.TabStop = false;
			this.valuesGroupBox.Text = "Numbers";
			// 
			// numberTextBox
			// 
			this.numberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.numberTextBox.Location = new System.Drawing.Point(8, 216);
			this.numberTextBox.Name = "numberTextBox";
			this.numberTextBox.Size = new System.Drawing.Size(400, 21);
			this.numberTextBox.TabIndex = 3;
			this.numberTextBox.Text = "0";
			this.numberTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numberTextBox.TextChanged += new System.EventHandler(this.numberTextBox_TextChanged);
			// 
			// numberListBox
			// 
			this.numberListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.numberListBox.IntegralHeight = false;
			this.numberListBox.Location = new System.Drawing.Point(8, 26);
			this.numberListBox.Name = "numberListBox";
			this.numberListBox.Size = new System.Drawing.Size(400, 187);
			this.numberListBox.Sorted = true;
			this.numberListBox.TabIndex = 2;
			this.numberListBox.SelectedIndexChanged += new System.EventHandler(this.numberListBox_SelectedIndexChanged);
			// 
			// cancel
			// 
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.BackColor = System.Drawing.SystemColors.Control;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancel.Location = new System.Drawing.Point(464, 456);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 7;
			this.cancel.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Location = new System.Drawing.Point(384, 456);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 8;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// pensButton
			// 
			this.pensButton.BackColor = System.Drawing.SystemColors.Control;
			this.pensButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pensButton.Location = new System.Drawing.Point(8, 8);
			this.pensButton.Name = "pensButton";
			this.pensButton.Size = new System.Drawing.Size(104, 23);
			this.pensButton.TabIndex = 14;
			this.pensButton.Text = "Pens";
			this.pensButton.Click += new System.EventHandler(this.pensButton_Click);
			// 
			// brushesButton
			// 
			this.brushesButton.BackColor = System.Drawing.SystemColors.Control;
			this.brushesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.brushesButton.Location = new System.Drawing.Point(8, 30);
			this.brushesButton.Name = "brushesButton";
			this.brushesButton.Size = new System.Drawing.Size(104, 25);
			this.brushesButton.TabIndex = 15;
			this.brushesButton.Text = "Brushes";
			this.brushesButton.Click += new System.EventHandler(this.brushesButton_Click);
			// 
			// colorsButton
			// 
			this.colorsButton.BackColor = System.Drawing.SystemColors.Control;
			this.colorsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.colorsButton.Location = new System.Drawing.Point(8, 54);
			this.colorsButton.Name = "colorsButton";
			this.colorsButton.Size = new System.Drawing.Size(104, 25);
			this.colorsButton.TabIndex = 16;
			this.colorsButton.Text = "Colors";
			this.colorsButton.Click += new System.EventHandler(this.colorsButton_Click);
			// 
			// textButton
			// 
			this.textButton.BackColor = System.Drawing.SystemColors.Control;
			this.textButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.textButton.Location = new System.Drawing.Point(8, 78);
			this.textButton.Name = "textButton";
			this.textButton.Size = new System.Drawing.Size(104, 25);
			this.textButton.TabIndex = 17;
			this.textButton.Text = "Text";
			this.textButton.Click += new System.EventHandler(this.textButton_Click);
			// 
			// numbersButton
			// 
			this.numbersButton.BackColor = System.Drawing.SystemColors.Control;
			this.numbersButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.numbersButton.Location = new System.Drawing.Point(8, 102);
			this.numbersButton.Name = "numbersButton";
			this.numbersButton.Size = new System.Drawing.Size(104, 25);
			this.numbersButton.TabIndex = 18;
			this.numbersButton.Text = "Numbers";
			this.numbersButton.Click += new System.EventHandler(this.numbersButton_Click);
			// 
			// resetCameraButton
			// 
			this.resetCameraButton.BackColor = System.Drawing.SystemColors.Control;
			this.resetCameraButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.resetCameraButton.Location = new System.Drawing.Point(8, 216);
			this.resetCameraButton.Name = "resetCameraButton";
			this.resetCameraButton.Size = new System.Drawing.Size(104, 25);
			this.resetCameraButton.TabIndex = 19;
			this.resetCameraButton.Text = "Reset Camera";
			this.resetCameraButton.Click += new System.EventHandler(this.resetCameraButton_Click);
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// zorderButton
			// 
			this.zorderButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.zorderButton.Location = new System.Drawing.Point(8, 126);
			this.zorderButton.Name = "zorderButton";
			this.zorderButton.Size = new System.Drawing.Size(104, 25);
			this.zorderButton.TabIndex = 20;
			this.zorderButton.Text = "Z Orders";
			this.zorderButton.Click += new System.EventHandler(this.zorderButton_Click);
			// 
			// zorderGroupBox
			// 
			this.zorderGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.zorderGroupBox.Controls.Add(this.zorderResetDefaultButton);
			this.zorderGroupBox.Controls.Add(this.zorderItemsListBox);
			this.zorderGroupBox.Controls.Add(this.zorderMoveForwardButton);
			this.zorderGroupBox.Controls.Add(this.zorderMoveBackwardButton);
			this.zorderGroupBox.Controls.Add(this.zorderMoveLastButton);
			this.zorderGroupBox.Controls.Add(this.zorderMoveFirstButton);
			this.zorderGroupBox.Controls.Add(this.zorderListBox);
			this.zorderGroupBox.Location = new System.Drawing.Point(120, 0);
			this.zorderGroupBox.Name = "zorderGroupBox";
			this.zorderGroupBox.Size = new System.Drawing.Size(416, 248);
			this.zorderGroupBox.TabIndex = 21;
			this.zorderGroupBox.TabStop = false;
			this.zorderGroupBox.Text = "Z Orders";
			this.zorderGroupBox.Visible = false;
			// 
			// zorderResetDefaultButton
			// 
			this.zorderResetDefaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.zorderResetDefaultButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderResetDefaultButton.Location = new System.Drawing.Point(200, 216);
			this.zorderResetDefaultButton.Name = "zorderResetDefaultButton";
			this.zorderResetDefaultButton.Size = new System.Drawing.Size(136, 23);
			this.zorderResetDefaultButton.TabIndex = 6;
			this.zorderResetDefaultButton.Text = "Reset Default";
			this.zorderResetDefaultButton.Click += new System.EventHandler(this.zorderResetDefaultButton_Click);
			// 
			// zorderItemsListBox
			// 
			this.zorderItemsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.zorderItemsListBox.IntegralHeight = false;
			this.zorderItemsListBox.Location = new System.Drawing.Point(120, 19);
			this.zorderItemsListBox.Name = "zorderItemsListBox";
			this.zorderItemsListBox.Size = new System.Drawing.Size(288, 189);
			this.zorderItemsListBox.TabIndex = 5;
			// 
			// zorderMoveForwardButton
			// 
			this.zorderMoveForwardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.zorderMoveForwardButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderMoveForwardButton.Location = new System.Drawing.Point(344, 216);
			this.zorderMoveForwardButton.Name = "zorderMoveForwardButton";
			this.zorderMoveForwardButton.Size = new System.Drawing.Size(32, 23);
			this.zorderMoveForwardButton.TabIndex = 4;
			this.zorderMoveForwardButton.Text = "+";
			this.zorderMoveForwardButton.Click += new System.EventHandler(this.zorderMoveForwardButton_Click);
			// 
			// zorderMoveBackwardButton
			// 
			this.zorderMoveBackwardButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.zorderMoveBackwardButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderMoveBackwardButton.Location = new System.Drawing.Point(152, 216);
			this.zorderMoveBackwardButton.Name = "zorderMoveBackwardButton";
			this.zorderMoveBackwardButton.Size = new System.Drawing.Size(32, 23);
			this.zorderMoveBackwardButton.TabIndex = 3;
			this.zorderMoveBackwardButton.Text = "-";
			this.zorderMoveBackwardButton.Click += new System.EventHandler(this.zorderMoveBackwardButton_Click);
			// 
			// zorderMoveLastButton
			// 
			this.zorderMoveLastButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.zorderMoveLastButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderMoveLastButton.Location = new System.Drawing.Point(120, 216);
			this.zorderMoveLastButton.Name = "zorderMoveLastButton";
			this.zorderMoveLastButton.Size = new System.Drawing.Size(32, 23);
			this.zorderMoveLastButton.TabIndex = 2;
			this.zorderMoveLastButton.Text = "--";
			this.zorderMoveLastButton.Click += new System.EventHandler(this.zorderMoveLastButton_Click);
			// 
			// zorderMoveFirstButton
			// 
			this.zorderMoveFirstButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.zorderMoveFirstButton.BackColor = System.Drawing.SystemColors.Control;
			this.zorderMoveFirstButton.Location = new System.Drawing.Point(376, 216);
			this.zorderMoveFirstButton.Name = "zorderMoveFirstButton";
			this.zorderMoveFirstButton.Size = new System.Drawing.Size(32, 23);
			this.zorderMoveFirstButton.TabIndex = 1;
			this.zorderMoveFirstButton.Text = "++";
			this.zorderMoveFirstButton.Click += new System.EventHandler(this.zorderMoveFirstButton_Click);
			// 
			// zorderListBox
			// 
			this.zorderListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Bottom)));
			this.zorderListBox.IntegralHeight = false;
			this.zorderListBox.Location = new System.Drawing.Point(8, 19);
			this.zorderListBox.Name = "zorderListBox";
			this.zorderListBox.Size = new System.Drawing.Size(104, 221);
			this.zorderListBox.TabIndex = 0;
			this.zorderListBox.SelectedIndexChanged += new System.EventHandler(this.zorderListBox_SelectedIndexChanged);
			// 
			// EditStickmanForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(544, 486);
			this.Controls.Add(this.zorderButton);
			this.Controls.Add(this.resetCameraButton);
			this.Controls.Add(this.numbersButton);
			this.Controls.Add(this.textButton);
			this.Controls.Add(this.colorsButton);
			this.Controls.Add(this.brushesButton);
			this.Controls.Add(this.pensButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.box);
			this.Controls.Add(this.zorderGroupBox);
			this.Controls.Add(this.pensGroupBox);
			this.Controls.Add(this.valuesGroupBox);
			this.Controls.Add(this.brushGroupBox);
			this.Controls.Add(this.textGroupBox);
			this.Controls.Add(this.colorGroupBox);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "EditStickmanForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Figure Settings";
			this.Resize += new System.EventHandler(this.EditStickmanForm_Resize);
			this.Load += new System.EventHandler(this.EditStickmanForm_Load);
			this.pensGroupBox.ResumeLayout(false);
			this.brushGroupBox.ResumeLayout(false);
			this.textGroupBox.ResumeLayout(false);
			this.colorGroupBox.ResumeLayout(false);
			this.valuesGroupBox.ResumeLayout(false);
			this.zorderGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		public bool Testing { get { return m_testing; } set { m_testing = value; } }
		/// <summary>
		/// The setter dereferences the value to swap in this form's time server, so it needs a
		/// non-null document, and the document keeps that clock afterwards.
		/// </summary>
		public IxlaNex.QuarinoDocument Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
                m_doc.TimeServer = m_timeServer;
			}
		}
		private void box_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

			Matrix oldTransform = (Matrix)e.Graphics.Transform.Clone();
			// Allocates a new buffer on the first paint and after each resize, for example when
			// the box grows from 528x192; otherwise the existing buffer is reused and cleared.
			if(m_backBuffer == null ||
				box.Width != m_backBuffer.Width ||
				box.Height != m_backBuffer.Height )
			{
				m_backBuffer = new Bitmap(box.Width,box.Height,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			}
			Graphics g2 = Graphics.FromImage(m_backBuffer);
			g2.Clear(Color.Transparent);
			// GDI+ prepends by default, so points are shifted by half the box size first and then
			// by the camera matrix, which puts the document origin at the box centre.
			g2.MultiplyTransform(m_cam.Matrix);
			g2.TranslateTransform(box.Width / 2f,
				box.Height / 2f );

			// Recomputes only references whose source is a kind this form edits (a text only
			// through Text or Font), so edits reach dependent elements before the document
			// computes.
			Reference[] pReferences = m_doc.ReferenceManager.GetReferences();
			foreach (Reference reference in pReferences)
			{
				if(reference.FromElement is PenElement || 
					reference.FromElement is BrushElement ||
					reference.FromElement is ColorElement ||
					(reference.FromElement is TextElement && (reference.FromProp == "Text" || reference.FromProp == "Font")))
				{
					reference.Compute();
				}
			}
			m_doc.Compute();

			GDIGraphics pGDIGraphics = new GDIGraphics(g2, m_backBuffer, 
				null,
				1,
				m_doc,
				false,
				(float)m_timeServer.Time,
				false,
				new Matrix());

			m_doc.DrawOrderManager.Draw(
				pGDIGraphics);

			// Before the tool draws, g2's transform is swapped from the camera and centring
			// transform to the one cloned from the paint event's graphics.
			g2.Transform = oldTransform;

			// The helper steps are numbered and are called in that order before the tool manager
			// draws.
			SetupToolManagerHelper helper = new SetupToolManagerHelper();
			helper.Step1_SetControl(box);
			helper.Step2_SetQuarinoTool(m_toolManager.Tool, new Matrix());
			helper.Step3_SetQuarinoDocument(m_doc);
			helper.Step4_SetCameraTransform(m_cam.Matrix);
			helper.Step5_SetWorkAreaFillControl();
			helper.Step6_SetToolMatrix(m_toolManager);
			m_toolManager.Draw(pGDIGraphics);
			// The buffer is released by g2 before it is copied onto the screen.
			g2.Dispose();
			e.Graphics.DrawImage(m_backBuffer,0,0);


		}

		private void EditStickmanForm_Load(object sender, System.EventArgs e)
		{
			this.Text = IxlaNex.Language.EditStickman.EDIT_FIGURE_SETTINGS;
			if(m_testing)
			{
				this.Text += " (TESTING)";
			}
			pensGroupBox.Text = IxlaNex.Language.EditStickman.PENS;
			brushGroupBox.Text = IxlaNex.Language.EditStickman.BRUSHES;
			colorGroupBox.Text = IxlaNex.Language.EditStickman.COLORS;
			valuesGroupBox.Text = IxlaNex.Language.EditStickman.VALUES;
			textGroupBox.Text = IxlaNex.Language.EditStickman.TEXT;
			editFontButton.Text = IxlaNex.Language.EditStickman.EDIT_FONT;

			okButton.Text = IxlaNex.Language.Common.OK;
			cancel.Text = IxlaNex.Language.Common.CANCEL;


			m_timeServer.Start = (long)Environment.TickCount;
			// The camera tool edits m_cam, and RequestDrawing repaints so that camera changes
			// show.
			m_toolManager = new ToolManager(this, false);
			m_toolManager.RequestDrawing += new IxlaNex.RequestDrawingEventHandler(m_toolManager_RequestDrawing);
			m_toolManager.Control = box;
			m_toolManager.StartTool(new IxlaNex.CameraTool(m_cam));
			// The else-if chain puts each variable into at most one list. Pens, brushes, colors
			// and numbers qualify only when no reference points to them; a text qualifies only
			// when neither its Text nor its Font is referenced.
			IVariable[] variables = m_doc.Calculator.GetVariables();
			foreach (IVariable variable in variables)
			{
				if( variable is PenElement && 
					m_doc.ReferenceManager.GetToReferences(variable).Length == 0)
				{
					pensListBox.Items.Add(
						new VariableListItem(variable.Name));
				}
				else if(
					variable is BrushElement && 
					m_doc.ReferenceManager.GetToReferences(variable).Length == 0)
				{
					brushListBox.Items.Add(
						new VariableListItem(variable.Name));
				}
				else if(
					variable is ColorElement && 
					m_doc.ReferenceManager.GetToReferences(variable).Length == 0)
				{
					colorsListBox.Items.Add(
						new VariableListItem(variable.Name));
				}
				else if(
					variable is TextElement &&
					m_doc.ReferenceManager.GetReference(variable, "Text") == null &&
					m_doc.ReferenceManager.GetReference(variable, "Font") == null)
				{
					textListBox.Items.Add(
						new VariableListItem(variable.Name));
				}
				else if(
					variable is NumberElement && 
					m_doc.ReferenceManager.GetToReferences(variable).Length == 0)
				{
					numberListBox.Items.Add(
						new VariableListItem(variable.Name));
				}
				else if(variable is ZOrderElement && m_doc.ReferenceManager.GetReference(variable, "ZValues") == null && 
					m_doc.Calculator.GetExpression(variable.Name + ".ZValues") == null)
				{
					IDrawOperation[] operations = m_doc.DrawOrderManager.FindDrawOperations(variable);
					if(operations.Length == 1 && operations[0] is ZOrderDrawOperation)
					{
						zorderListBox.Items.Add(
							new VariableListItem(variable.Name));
					}

				}
			}

			// Nothing is selected yet, so this disables the pen editor.
			RefreshPenPreview();

			StickmanLayout.Colors.SetImportantButton(okButton);
			RefreshGroupBoxes(pensButton, this.pensGroupBox);
		}

		private void pensListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshPenPreview();
		}
		/// <summary>
		/// The cast assumes pensListBox holds only pen names, which Load ensures. With no
		/// selection, the editor is disabled and shows a white pen.
		/// </summary>
		private void RefreshPenPreview()
		{
			if(pensListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)pensListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.PenElement pPenElement = 
					(IxlaNex.PenElement)pVariable;

				this.penControl.SelectedPen = pPenElement.Pen;
				this.penControl.Enabled = true;

			}
			else
			{
				this.penControl.Enabled = false;
				this.penControl.SelectedPen = System.Drawing.Pens.White;
			}
		}

		private void brushListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshBrushPreview();
		}
		/// <summary>
		/// Only solid brushes are editable. Any other brush type, or no selection, shows black with
		/// the editor disabled.
		/// </summary>
		public void RefreshBrushPreview()
		{
			if(brushListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)brushListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.BrushElement pBrushElement = 
					(IxlaNex.BrushElement)pVariable;

				if(pBrushElement.Brush is IxlaNex.QuarinoSolidBrush)
				{
					IxlaNex.QuarinoSolidBrush pBrush =
						(IxlaNex.QuarinoSolidBrush)pBrushElement.Brush;

					this.brushColor.Color = pBrush.Color;
					this.brushColor.Enabled = true;
				}
				else
				{
					this.brushColor.Color = System.Drawing.Color.Black;
					this.brushColor.Enabled = false;
				}
			}
			else
			{
				this.brushColor.Color = System.Drawing.Color.Black;
				this.brushColor.Enabled = false;
			}
		}

		private void colorsListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshColorPreview();
		}

		public void RefreshColorPreview()
		{
			if(colorsListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)colorsListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.ColorElement pColor = 
					(IxlaNex.ColorElement)pVariable;

				this.colorColor.Color = pColor.Color;
				this.colorColor.Enabled = true;
			}
			else
			{
				this.colorColor.Color = System.Drawing.Color.Black;
				this.colorColor.Enabled = false;
			}
		}

		/// <summary>
		/// Assigning textTextBox.Text may raise textTextBox_TextChanged, which writes the same text
		/// back to the element. Clearing the box on deselection writes nothing, because that
		/// handler checks the selection first.
		/// </summary>
		private void textListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(textListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)textListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.TextElement pTextElement = 
					(IxlaNex.TextElement)pVariable;

				this.textTextBox.Text = pTextElement.Text;

			}
			else
			{
				this.textTextBox.Text = "";
			}
		}

		private void editFontButton_Click(object sender, System.EventArgs e)
		{
			if(textListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)textListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.TextElement pTextElement = 
					(IxlaNex.TextElement)pVariable;

				System.Windows.Forms.FontDialog pFontDialog =
					new System.Windows.Forms.FontDialog();

				pFontDialog.AllowSimulations = true;
				pFontDialog.AllowVectorFonts = true;
				pFontDialog.AllowVerticalFonts = true;

				pFontDialog.Font = pTextElement.Font;
				// The font is changed only when the dialog closes with OK; any other result leaves
				// the element as it was.
				if(pFontDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					pTextElement.Font = pFontDialog.Font;
					this.box.Refresh();
				}

			}
		}

		/// <summary>
		/// Setting numberTextBox.Text raises numberTextBox_TextChanged, which parses the value and
		/// stores it again. On deselection the box is disabled but keeps its last text.
		/// </summary>
		private void numberListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(numberListBox.SelectedIndex != -1)
			{
				numberTextBox.Enabled = true;
				string variable = ((VariableListItem)numberListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.NumberElement pNumber = 
					(IxlaNex.NumberElement)pVariable;
				this.numberTextBox.Text = pNumber.Value.ToString();
			}
			else
			{
				numberTextBox.Enabled = false;
			}
		}

		/// <summary>
		/// Setting DialogResult closes the form when it is shown modally. Cancel gets the same
		/// effect through its button's DialogResult property.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		/// <summary>
		/// Looks up every listed name in originalDoc and casts it, so originalDoc must hold a
		/// variable of the same name and kind. Pens, brushes, colors, numbers, texts and fonts are
		/// assigned straight across, while z values get a new NumberCollection built from the
		/// edited numbers.
		/// </summary>
		public void ApplyChangesTo(IxlaNex.QuarinoDocument originalDoc)
		{
			foreach(VariableListItem item in pensListBox.Items)
			{
				IVariable pVariable = m_doc.Calculator[item.Variable];

				IVariable pOriginalVariable = 
					originalDoc.Calculator[item.Variable];

				IxlaNex.PenElement pPenElement = 
					(IxlaNex.PenElement)pVariable;
				IxlaNex.PenElement pOriginalPenElement = 
					(IxlaNex.PenElement)pOriginalVariable;
			
				pOriginalPenElement.Pen = pPenElement.Pen;
			}

			foreach(VariableListItem item in brushListBox.Items)
			{
				IVariable pVariable = m_doc.Calculator.Variable(item.Variable);

				IVariable pOriginalVariable = 
					originalDoc.Calculator.Variable(item.Variable);

				IxlaNex.BrushElement pBrushElement = 
					(IxlaNex.BrushElement)pVariable;

				IxlaNex.BrushElement pOriginalBrushElement = 
					(IxlaNex.BrushElement)pOriginalVariable;
			
				pOriginalBrushElement.Brush = pBrushElement.Brush;
			}


			foreach(VariableListItem item in colorsListBox.Items)
			{
				IVariable pVariable = m_doc.Calculator.Variable(item.Variable);

				IVariable pOriginalVariable = 
					originalDoc.Calculator.Variable(item.Variable);

				IxlaNex.ColorElement pColor =
					(IxlaNex.ColorElement)pVariable;

				IxlaNex.ColorElement pOriginalColor =
					(IxlaNex.ColorElement)pOriginalVariable;

				pOriginalColor.Color = pColor.Color;

			}

			foreach(VariableListItem item in numberListBox.Items)
			{
				IVariable pVariable = m_doc.Calculator.Variable(item.Variable);

				IVariable pOriginalVariable = 
					originalDoc.Calculator.Variable(item.Variable);

				IxlaNex.NumberElement pNumber =
					(IxlaNex.NumberElement)pVariable;

				IxlaNex.NumberElement pOriginalNumber =
					(IxlaNex.NumberElement)pOriginalVariable;

				pOriginalNumber.Value = pNumber.Value;
			}

			foreach(VariableListItem item in textListBox.Items)
			{
				IVariable pVariable = m_doc.Calculator.Variable(item.Variable);

				IVariable pOriginalVariable = 
					originalDoc.Calculator.Variable(item.Variable);

				IxlaNex.TextElement pTextElement =
					(IxlaNex.TextElement)pVariable;

				IxlaNex.TextElement pOriginalTextElement =
					(IxlaNex.TextElement)pOriginalVariable;

				pOriginalTextElement.Text = pTextElement.Text;
				pOriginalTextElement.Font = pTextElement.Font;
			}

			foreach(VariableListItem item in zorderListBox.Items)
			{
				ZOrderElement pZorderElement = m_doc.Calculator[item.Variable] as ZOrderElement;
				ZOrderElement pOriginalZOrderElement = originalDoc.Calculator[item.Variable] as ZOrderElement;
				pOriginalZOrderElement.ZValues = new NumberCollection(pZorderElement.ZValues.GetNumbers());
			}
			// Four passes over the same reference set let an edited value travel along chains of
			// references, even when GetReferences returns them in an order that doesn't follow the
			// dependencies.
			for(int a=0;a<4;a++)
			{
				Reference[] pReferences = originalDoc.ReferenceManager.GetReferences();

				foreach (Reference pRef in pReferences)
				{
					if(pRef.FromElement is PenElement || 
						pRef.FromElement is BrushElement ||
						pRef.FromElement is ColorElement ||
						(pRef.FromElement is TextElement && (pRef.FromProp == "Text" || pRef.FromProp == "Font")))
					{
						pRef.Compute();
					}
				}
			}
			originalDoc.Compute();
		}
		/// <summary>
		/// Hides all six pages, marks only the button that equals showButton as active, and then
		/// shows the requested page.
		/// </summary>
		private void RefreshGroupBoxes(Button showButton, GroupBox showGroupBox)
		{
			pensGroupBox.Visible = false;
			brushGroupBox.Visible = false;
			colorGroupBox.Visible = false;
			textGroupBox.Visible = false;
			valuesGroupBox.Visible = false;
			zorderGroupBox.Visible = false;
			StickmanLayout.Colors.RefreshButton(
				pensButton, pensButton == showButton);
			StickmanLayout.Colors.RefreshButton(
				brushesButton, brushesButton == showButton);
			StickmanLayout.Colors.RefreshButton(
				colorsButton, colorsButton == showButton);
			StickmanLayout.Colors.RefreshButton(
				textButton, textButton == showButton);
			StickmanLayout.Colors.RefreshButton(
				numbersButton, numbersButton == showButton);
			StickmanLayout.Colors.RefreshButton(
				zorderButton, zorderButton == showButton);

			showGroupBox.Visible = true;
		}

		private void pensButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(pensButton, this.pensGroupBox);
		}

		private void m_toolManager_RequestDrawing(object sender, System.EventArgs evt)
		{
			box.Refresh();
		}

		private void EditStickmanForm_Resize(object sender, System.EventArgs e)
		{
			box.Refresh();
		}

		private void brushesButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(brushesButton, this.brushGroupBox);
		}

		private void colorsButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(colorsButton, this.colorGroupBox);
		}

		private void textButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(textButton, this.textGroupBox);
		}

		private void numbersButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(numbersButton, this.valuesGroupBox);
		}

		private void resetCameraButton_Click(object sender, System.EventArgs e)
		{
			// Copies fresh values into m_cam rather than replacing the field, because the
			// CameraTool was given this same instance and would otherwise keep editing the old
			// one.
			m_cam.CopyFrom(new MatrixElement());
			box.Refresh();
		}

		private void penControl_PenChanged(object sender, System.EventArgs e)
		{

			if(pensListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)pensListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.PenElement pPenElement = 
					(IxlaNex.PenElement)pVariable;

				// Stores the pen, then reloads the editor from the element and repaints the
				// preview.
				pPenElement.Pen = penControl.SelectedPen;
				RefreshPenPreview();
				box.Refresh();
			}
		}

		private void numberTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if(numberListBox.SelectedIndex != -1)
			{
				try
				{
					string variable = ((VariableListItem)numberListBox.SelectedItem).Variable;
					IVariable pVariable = m_doc.Calculator.Variable(variable);
					IxlaNex.NumberElement pNumber = 
						(IxlaNex.NumberElement)pVariable;
					// float.Parse uses the current culture, so whether "1.5" or "1,5" parses
					// depends on the system settings. Empty or invalid text throws, the box turns
					// red and the number keeps its previous value.
					pNumber.Value = float.Parse(numberTextBox.Text);
					this.box.Refresh();
					numberTextBox.BackColor = System.Drawing.Color.White;
				}
				catch
				{
					numberTextBox.BackColor = System.Drawing.Color.Red;
				}
			}
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
            // A Current of zero marks the first tick, so Previous is set to now instead of to
            // zero; after that, Previous takes the last Current.
            if (m_timeServer.Current == 0)
            {
                m_timeServer.Previous = (long)Environment.TickCount;
            }
            else
            {
                m_timeServer.Previous = m_timeServer.Current;
            }
            m_timeServer.Current = (long)Environment.TickCount;
			box.Refresh();
		}

		private void brushColor_ColorChanged(object sender, System.EventArgs e)
		{
			if(brushListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)brushListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.BrushElement pBrushElement = 
					(IxlaNex.BrushElement)pVariable;

				// Replaces whatever brush the element had with a new solid brush of the chosen
				// color.
				pBrushElement.Brush = new IxlaNex.QuarinoSolidBrush(
					this.brushColor.Color);
				RefreshBrushPreview();
				box.Refresh();
			}
		}

		private void colorColor_ColorChanged(object sender, System.EventArgs e)
		{
			if(colorsListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)colorsListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.ColorElement pColor = 
					(IxlaNex.ColorElement)pVariable;

				pColor.Color = this.colorColor.Color;
				RefreshColorPreview();
				box.Refresh();
			}

		}

		private void textTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if(textListBox.SelectedIndex != -1)
			{
				string variable = ((VariableListItem)textListBox.SelectedItem).Variable;
				IVariable pVariable = m_doc.Calculator.Variable(variable);
				IxlaNex.TextElement pTextElement = 
					(IxlaNex.TextElement)pVariable;

				pTextElement.Text = this.textTextBox.Text;
				box.Refresh();

			}
		}


		#region IBaseApp Members

		public void RefreshGraphics()
		{
			box.Refresh();
		}

		public System.Windows.Forms.Control RenderBox
		{
			get { return box; }
		}

		public IxlaNex.QuarinoDocument QuarinoDocument
		{
			get { return m_doc; }
		}

		/// <summary>
		/// This form supplies no view state.
		/// </summary>
		public RefreshLib.ViewState GetViewState()
		{
			return null;
		}

		public void RefreshSelectedTool()
		{
		}

		#endregion

		private void zorderButton_Click(object sender, System.EventArgs e)
		{
			RefreshGroupBoxes(zorderButton, zorderGroupBox);
		}

		private void zorderListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshZOrderItems();
		}
		/// <summary>
		/// ZOrderDrawOperation serves as the comparer, so the children are listed in its z order.
		/// The positions in zorderItemsListBox are what MoveZOrderItem treats as indexes.
		/// </summary>
		private void RefreshZOrderItems()
		{
			VariableListItem pVariableListItem = zorderListBox.SelectedItem as VariableListItem;

			if(pVariableListItem != null)
			{
				ZOrderElement pZOrderElement = m_doc.Calculator[pVariableListItem.Variable] as ZOrderElement;
				ZOrderDrawOperation pZOrderDrawOperation =
					m_doc.DrawOrderManager.FindDrawOperations(pZOrderElement)[0] as ZOrderDrawOperation;

				IDrawOperation[] pDrawOperations = pZOrderDrawOperation.GetChildren();
				Array.Sort(pDrawOperations, pZOrderDrawOperation);

				VariableListItem old = zorderItemsListBox.SelectedItem as VariableListItem;

				zorderItemsListBox.Items.Clear();
				foreach (IDrawOperation pDrawOperation in pDrawOperations)
				{
					zorderItemsListBox.Items.Add(
						new VariableListItem(pDrawOperation.Tag.Name));
				}
				// The list holds new item objects after refilling, so the earlier child selection
				// is restored by variable name, and only when the same z-order entry is still
				// selected.
				if(pVariableListItem == oldZorderItem)
				{
					if(old != null)
					{
						foreach(VariableListItem item in zorderItemsListBox.Items)
						{
							if(item.Variable == old.Variable)
							{
								zorderItemsListBox.SelectedItem = item;
								break;
							}
						}
					}
				}


			}
			oldZorderItem = pVariableListItem;
		}

		private void zorderMoveFirstButton_Click(object sender, System.EventArgs e)
		{
			// int.MinValue clamps to position 0 in MoveZOrderItem, and int.MaxValue (next handler)
			// clamps to the last position.
			MoveZOrderItem(int.MinValue);
		}

		private void zorderMoveLastButton_Click(object sender, System.EventArgs e)
		{
			MoveZOrderItem(int.MaxValue);
		}

		private void zorderMoveBackwardButton_Click(object sender, System.EventArgs e)
		{
			MoveZOrderItem(-1);
		}

		private void zorderMoveForwardButton_Click(object sender, System.EventArgs e)
		{
			MoveZOrderItem(1);
		}

		/// <summary>
		/// Moves the selected item of the z order list by step places (clamped to the list's ends)
		/// and gives every child its new list place as its z value.
		/// </summary>
		private void MoveZOrderItem(int step)
		{
			VariableListItem pVariableListItem = zorderListBox.SelectedItem as VariableListItem;
			// This is a position in the sorted order, because RefreshZOrderItems fills the list
			// sorted.
			int index = zorderItemsListBox.SelectedIndex;
			if(pVariableListItem == null || index < 0)
				return;

			ZOrderElement pZOrderElement = m_doc.Calculator[pVariableListItem.Variable] as ZOrderElement;
			ZOrderDrawOperation pZOrderDrawOperation =
				m_doc.DrawOrderManager.FindDrawOperations(pZOrderElement)[0] as ZOrderDrawOperation;
			IDrawOperation[] children = pZOrderDrawOperation.GetChildren();
			// The clone is sorted so that children keeps its own order, which the ZValues array is
			// indexed by.
			IDrawOperation[] sorted = (IDrawOperation[])children.Clone();
			Array.Sort(sorted, pZOrderDrawOperation);

			ArrayList order = new ArrayList(sorted);
			IDrawOperation moved = sorted[index];
			// Widening to long keeps index plus int.MaxValue or int.MinValue from overflowing.
			// With 5 items, index 2 and step int.MaxValue, the result clamps to 4; index 0 with
			// step -1 gives -1, which clamps to 0.
			long target = Math.Max(0, Math.Min(sorted.Length - 1, (long)index + step));
			order.RemoveAt(index);
			order.Insert((int)target, moved);

			// Each child receives its position in the new order. For children A,B,C sorted as
			// B,A,C, moving A (index 1) by +1 gives B,C,A, so the z values in child order are
			// 2,0,1.
			float[] orders = new float[children.Length];
			for(int a=0;a<children.Length;a++)
			{
				orders[a] = order.IndexOf(children[a]);
			}
			pZOrderElement.ZValues = new NumberCollection(orders);
			// The same z-order entry is still selected, so the refresh reselects the moved child
			// at its new position.
			RefreshZOrderItems();
			RefreshGraphics();
		}

		private void zorderResetDefaultButton_Click(object sender, System.EventArgs e)
		{
			VariableListItem pVariableListItem = zorderListBox.SelectedItem as VariableListItem;
			
			if(pVariableListItem != null)
			{

				IxlaNex.ZOrderElement pZOrderElement = m_doc.Calculator[pVariableListItem.Variable] as ZOrderElement;
				// The count matches the number of children, because RefreshZOrderItems lists every
				// child once; each child's z value becomes its own index, 0 to n-1.
				float[] orders = new float[zorderItemsListBox.Items.Count];
				for(int a=0;a<orders.Length;a++)
				{
					orders[a] = a;
				}
				pZOrderElement.ZValues = new NumberCollection(orders);
				RefreshZOrderItems();
				RefreshGraphics();
			}
		}


	}
}
