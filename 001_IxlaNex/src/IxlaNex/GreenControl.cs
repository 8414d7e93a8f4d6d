/*
 * Provides a green-channel slider: a picture box shows a fully opaque strip whose green runs from
 * 255 at the top to 0 at the bottom, next to a number box limited to 0–255. A left-button drag
 * maps the mouse Y through HitGreen into the box. The box's ValueChanged handler swaps the new
 * green into m_color, raises ColorChanged and repaints. The handlers keep the alpha-prefixed names
 * but act on green.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class GreenControl : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.Label greenLabel;
		internal System.Windows.Forms.NumericUpDown greenNumericUpDown;
		internal System.Windows.Forms.PictureBox greenBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Color used until Color is first set.
		/// </summary>
		private Color m_color = Color.Yellow;

		public delegate void ColorChangedEventHandler(object sender, System.EventArgs evt);

		public GreenControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.greenBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.alphaBox_MouseMove);
			this.greenNumericUpDown.ValueChanged += new System.EventHandler(this.alphaNumericUpDown_ValueChanged);
			this.greenBox.Paint += new System.Windows.Forms.PaintEventHandler(this.greenBox_Paint);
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
			this.greenNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.greenBox = new System.Windows.Forms.PictureBox();
			this.greenLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.greenNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// greenNumericUpDown
			// 
			this.greenNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.greenNumericUpDown.InterceptArrowKeys = false;
			this.greenNumericUpDown.Location = new System.Drawing.Point(8, 112);
			this.greenNumericUpDown.Maximum = new System.Decimal(new int[] {
				255,
				0,
				0,
				0});
			this.greenNumericUpDown.Name = "greenNumericUpDown";
			this.greenNumericUpDown.Size = new System.Drawing.Size(40, 20);
			this.greenNumericUpDown.TabIndex = 5;
			this.greenNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// greenBox
			// 
			this.greenBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.greenBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.greenBox.Location = new System.Drawing.Point(8, 32);
			this.greenBox.Name = "greenBox";
			this.greenBox.Size = new System.Drawing.Size(40, 72);
			this.greenBox.TabIndex = 4;
			this.greenBox.TabStop = false;
			// 
			// greenLabel
			// 
			this.greenLabel.Location = new System.Drawing.Point(8, 8);
			this.greenLabel.Name = "greenLabel";
			this.greenLabel.Size = new System.Drawing.Size(40, 23);
			this.greenLabel.TabIndex = 3;
			this.greenLabel.Text = "Green";
			// 
			// GreenControl
			// 
			this.Controls.Add(this.greenNumericUpDown);
			this.Controls.Add(this.greenBox);
			this.Controls.Add(this.greenLabel);
			this.Name = "GreenControl";
			this.Size = new System.Drawing.Size(56, 136);
			((System.ComponentModel.ISupportInitialize)(this.greenNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public event ColorChangedEventHandler ColorChanged;

		/// <summary>
		/// Stores the whole color but pushes only its green into the number box. That runs the
		/// ValueChanged handler only if the box value changes.
		/// </summary>
		public Color Color  {
			get {
				return m_color;
			}
			set {
				m_color = value;
				this.greenNumericUpDown.Value = m_color.G;
			}
		}

		private void greenBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			for (int y = 0; y <= this.greenBox.Height; y++) {
				int green = HitGreen(y);
				// Keeps the current red and blue, so each row previews the result of that green
				// value.
				Color c = Color.FromArgb(255, m_color.R, green, m_color.B);

				e.Graphics.DrawLine(new Pen(c),
					0, y, this.greenBox.Width, y);
			}

			Color col = Utils.InvertColor(m_color);
			int greenY = GreenHit((int)this.greenNumericUpDown.Value);
			e.Graphics.DrawLine(new Pen(col, 3.0f), 0, greenY, this.greenBox.Width, greenY);
		}

		/// <summary>
		/// With height 72, fy is 68, so y 0 gives green 255, y 34 gives 127, and y 68 or more gives
		/// 0. Negative Y clamps to 0 and gives 255.
		/// </summary>
		public int HitGreen(int y) 
		{
			float fy = this.greenBox.Height - 4;
			float f = System.Math.Max(System.Math.Min((float)y, fy), 0);
			int green = (int)((1.0f - (f / fy)) * 255.0f);
			return green;
		}

		/// <summary>
		/// Unclamped inverse in integer pixels. Green 255 lands on y 0, green 0 on y 68, and green
		/// 128 on y 33 for height 72.
		/// </summary>
		public int GreenHit(int green)
		{
			int fy = this.greenBox.Height - 4;
			int y = (int)(fy - (green / 255.0f) * fy);
			return y;
		}

		private void alphaNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			try {
				// Keeps A, R and B and replaces only green with the box value.
				m_color = Color.FromArgb(m_color.A, m_color.R, (int)greenNumericUpDown.Value, m_color.B);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.greenBox.Refresh();
			}
			catch {
			}
		}

		private void alphaBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {
				// HitGreen's 0–255 result fits the box's range. A changed value also passes
				// through the ValueChanged handler above.
				this.greenNumericUpDown.Value = HitGreen(e.Y);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.greenBox.Cursor = System.Windows.Forms.Cursors.SizeNS;
			}
			else {
				this.greenBox.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
