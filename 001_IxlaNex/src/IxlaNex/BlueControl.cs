/*
 * Provides a blue-channel slider: a picture box shows a fully opaque strip whose blue runs from
 * 255 at the top to 0 at the bottom, next to a number box limited to 0–255. A left-button drag
 * maps the mouse Y through HitBlue into the box. The box's ValueChanged handler swaps the new blue
 * into m_color, raises ColorChanged and repaints. BlueHit places the selection line for the
 * current value.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class BlueControl : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.NumericUpDown blueNumericUpDown;
		internal System.Windows.Forms.PictureBox blueBox;
		internal System.Windows.Forms.Label blueLabel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Color m_color = Color.Green;

		public delegate void ColorChangedEventHandler(object sender, System.EventArgs evt);

		public BlueControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.blueBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.blueBox_MouseMove);
			this.blueBox.Paint += new System.Windows.Forms.PaintEventHandler(this.blueBox_Paint);
			this.blueNumericUpDown.ValueChanged += new System.EventHandler(this.blueNumericUpDown_ValueChanged);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.blueNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.blueBox = new System.Windows.Forms.PictureBox();
			this.blueLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.blueNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// blueNumericUpDown
			// 
			this.blueNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.blueNumericUpDown.InterceptArrowKeys = false;
			this.blueNumericUpDown.Location = new System.Drawing.Point(8, 112);
			this.blueNumericUpDown.Maximum = new System.Decimal(new int[] {
				255,
				0,
				0,
				0});
			this.blueNumericUpDown.Name = "blueNumericUpDown";
			this.blueNumericUpDown.Size = new System.Drawing.Size(40, 20);
			this.blueNumericUpDown.TabIndex = 5;
			this.blueNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// blueBox
			// 
			this.blueBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.blueBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.blueBox.Location = new System.Drawing.Point(8, 32);
			this.blueBox.Name = "blueBox";
			this.blueBox.Size = new System.Drawing.Size(40, 72);
			this.blueBox.TabIndex = 4;
			this.blueBox.TabStop = false;
			// 
			// blueLabel
			// 
			this.blueLabel.Location = new System.Drawing.Point(8, 8);
			this.blueLabel.Name = "blueLabel";
			this.blueLabel.Size = new System.Drawing.Size(40, 23);
			this.blueLabel.TabIndex = 3;
			this.blueLabel.Text = "Blue";
			// 
			// BlueControl
			// 
			this.Controls.Add(this.blueNumericUpDown);
			this.Controls.Add(this.blueBox);
			this.Controls.Add(this.blueLabel);
			this.Name = "BlueControl";
			this.Size = new System.Drawing.Size(56, 136);
			((System.ComponentModel.ISupportInitialize)(this.blueNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public event ColorChangedEventHandler ColorChanged;

		/// <summary>
		/// Stores the whole color but pushes only its blue into the number box. The ValueChanged
		/// handler runs only when that changes the box value.
		/// </summary>
		public Color Color  {
			get {
				return m_color;
			}
			set {
				m_color = value;
				this.blueNumericUpDown.Value = m_color.B;
			}
		}

		private void blueBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			for (int y = 0; y <= this.blueBox.Height; y++) {
				int blue = HitBlue(y);
				// Keeps the current red and green, so the strip shows what each blue value would
				// give with them.
				Color c = Color.FromArgb(255, m_color.R, m_color.G, blue);

				e.Graphics.DrawLine(new Pen(c),
					0, y, this.blueBox.Width, y);
			}

			Color col = Utils.InvertColor(m_color);
			int blueY = BlueHit((int)this.blueNumericUpDown.Value);
			e.Graphics.DrawLine(new Pen(col, 3.0f), 0, blueY, this.blueBox.Width, blueY);
		}

		/// <summary>
		/// Same mapping as the alpha slider's. With height 72, fy is 68, so y 0 gives blue 255, y
		/// 34 gives 127, and any y at 68 or beyond gives 0.
		/// </summary>
		public int HitBlue(int y) 
		{
			float fy = this.blueBox.Height - 4;
			float f = System.Math.Max(System.Math.Min((float)y, fy), 0);
			int blue = (int)((1.0f - (f / fy)) * 255.0f);
			return blue;
		}

		/// <summary>
		/// Unclamped inverse of HitBlue, in integer pixels. With height 72, blue 255 gives y 0,
		/// blue 0 gives y 68, and blue 128 gives y 33.
		/// </summary>
		public int BlueHit(int blue)
		{
			int fy = this.blueBox.Height - 4;
			int y = (int)(fy - (blue / 255.0f) * fy);
			return y;
		}

		private void blueNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			try {
				// Keeps A, R and G and replaces only blue with the box value.
				m_color = Color.FromArgb(m_color.A, m_color.R, m_color.G, (int)blueNumericUpDown.Value);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.blueBox.Refresh();
			}
			catch {
			}
		}

		private void blueBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {
				// The value from HitBlue is already within the box's 0–255 range.
				this.blueNumericUpDown.Value = HitBlue(e.Y);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.blueBox.Cursor = System.Windows.Forms.Cursors.SizeNS;
			}
			else {
				this.blueBox.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
