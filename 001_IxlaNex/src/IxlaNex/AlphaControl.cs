/*
 * Provides an alpha-channel slider: a picture box shows a checkerboard overlaid with the current
 * RGB, fading from opaque at the top to transparent at the bottom, next to a number box limited to
 * 0–255. The number box holds the alpha value. Dragging with the left button turns the mouse Y
 * into alpha through HitAlpha and writes it into the box. The box's ValueChanged handler then
 * rebuilds m_color, raises ColorChanged and repaints. AlphaHit maps alpha back to a Y for the
 * thick selection line.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class AlphaControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Side in pixels of each checkerboard cell drawn behind the gradient.
		/// </summary>
		public const int RECT_SIZE = 10;

		internal System.Windows.Forms.Label alphaLabel;
		internal System.Windows.Forms.PictureBox alphaBox;
		internal System.Windows.Forms.NumericUpDown alphaNumericUpDown;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Color m_color = Color.Green;

		public delegate void ColorChangedEventHandler(object sender, System.EventArgs evt);

		public AlphaControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.alphaBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.alphaBox_MouseMove);
			this.alphaBox.Paint += new System.Windows.Forms.PaintEventHandler(this.alphaBox_Paint);
			this.alphaNumericUpDown.ValueChanged += new System.EventHandler(this.alphaNumericUpDown_ValueChanged);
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
			this.alphaLabel = new System.Windows.Forms.Label();
			this.alphaBox = new System.Windows.Forms.PictureBox();
			this.alphaNumericUpDown = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.alphaNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// alphaLabel
			// 
			this.alphaLabel.Location = new System.Drawing.Point(8, 8);
			this.alphaLabel.Name = "alphaLabel";
			this.alphaLabel.Size = new System.Drawing.Size(40, 23);
			this.alphaLabel.TabIndex = 0;
			this.alphaLabel.Text = "Alpha";
			// 
			// alphaBox
			// 
			this.alphaBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.alphaBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.alphaBox.Location = new System.Drawing.Point(8, 32);
			this.alphaBox.Name = "alphaBox";
			this.alphaBox.Size = new System.Drawing.Size(40, 72);
			this.alphaBox.TabIndex = 1;
			this.alphaBox.TabStop = false;
			// 
			// alphaNumericUpDown
			// 
			this.alphaNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.alphaNumericUpDown.InterceptArrowKeys = false;
			this.alphaNumericUpDown.Location = new System.Drawing.Point(8, 112);
			this.alphaNumericUpDown.Maximum = new System.Decimal(new int[] {
				255,
				0,
				0,
				0});
			this.alphaNumericUpDown.Name = "alphaNumericUpDown";
			this.alphaNumericUpDown.Size = new System.Drawing.Size(40, 20);
			this.alphaNumericUpDown.TabIndex = 2;
			this.alphaNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// AlphaControl
			// 
			this.Controls.Add(this.alphaNumericUpDown);
			this.Controls.Add(this.alphaBox);
			this.Controls.Add(this.alphaLabel);
			this.Name = "AlphaControl";
			this.Size = new System.Drawing.Size(56, 136);
			((System.ComponentModel.ISupportInitialize)(this.alphaNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public event ColorChangedEventHandler ColorChanged;

		/// <summary>
		/// Stores the whole color but pushes only its alpha into the number box. If that changes
		/// the box value, the ValueChanged handler runs and raises ColorChanged.
		/// </summary>
		public Color Color  {
			get {
				return m_color;
			}
			set {
				m_color = value;
				this.alphaNumericUpDown.Value = m_color.A;
			}
		}

		private void alphaBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			//
			// Draw transparency palette
			//
			for (int x = 0; x <= this.alphaBox.Width; x += RECT_SIZE) {
				for (int y = 0; y <= this.alphaBox.Height; y += RECT_SIZE) {
					Color c = Color.White;
					// XOR of column and row parity alternates the cells: cell (0,0) is white,
					// (10,0) and (0,10) are gray, and (10,10) is white again.
					if ((x / RECT_SIZE) % 2 == 0 ^ (y / RECT_SIZE) % 2 == 0) {
						c = Color.Gray;
					}
					e.Graphics.FillRectangle(new SolidBrush(c), x, y, RECT_SIZE, RECT_SIZE);
				}
			}

			//
			// Draw transparency gradient
			//
			for (int y = 0; y <= this.alphaBox.Height; y++) {
				// Each pixel row gets one alpha from HitAlpha and is drawn over the checkerboard,
				// so rows with lower alpha let more of it show through.
				int alpha = HitAlpha(y);
				Color c = Color.FromArgb(alpha, m_color.R, m_color.G, m_color.B);

				e.Graphics.DrawLine(new Pen(c),
					0, y, this.alphaBox.Width, y);
			}

			//
			// Draw selection line
			//
			Color col = Utils.InvertColor(m_color);

			int alphaY = AlphaHit((int)this.alphaNumericUpDown.Value);
			e.Graphics.DrawLine(new Pen(col, 3.0f), 0, alphaY, this.alphaBox.Width, alphaY);
		}

		/// <summary>
		/// Maps a Y in the box to alpha over a span of Height - 4, clamped at both ends. With the
		/// designer height 72, fy is 68, so y 0 gives 255, y 34 gives 127 (127.5 truncated), and y
		/// 68 or more gives 0.
		/// </summary>
		public int HitAlpha(int y) 
		{
			float fy = this.alphaBox.Height - 4;
			float f = System.Math.Max(System.Math.Min((float)y, fy), 0);
			int alpha = (int)((1.0f - (f / fy)) * 255.0f);
			return alpha;
		}

		/// <summary>
		/// Inverse of HitAlpha, without clamping. With height 72, alpha 255 gives y 0, alpha 0
		/// gives y 68, and alpha 128 gives y 33.
		/// </summary>
		public int AlphaHit(int alpha)
		{
			float fy = this.alphaBox.Height - 4;
			int y = (int)(fy - (alpha / 255.0f) * fy);
			return y;
		}

		private void alphaNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			try {
				// Keeps R, G and B and takes alpha from the box, so a typed or dragged alpha
				// reaches m_color here.
				m_color = Color.FromArgb((int)alphaNumericUpDown.Value, m_color.R, m_color.G, m_color.B);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.alphaBox.Refresh();
			}
			catch {
			}
		}

		private void alphaBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {
				// HitAlpha stays within 0–255, which matches the box's range. When the value
				// actually changes, the assignment also runs the ValueChanged handler, which
				// updates m_color and repaints.
				this.alphaNumericUpDown.Value = HitAlpha(e.Y);
				if (ColorChanged != null) {
					ColorChanged(this, new EventArgs());
				}
				this.alphaBox.Cursor = System.Windows.Forms.Cursors.SizeNS;
			}
			else {
				this.alphaBox.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}
	}
}
