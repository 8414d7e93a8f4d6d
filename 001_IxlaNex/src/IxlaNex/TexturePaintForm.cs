/*
 * Fills an outline with a tiled texture. The caller sets Polygon, shows the dialog, and then reads
 * GeneratedImage and Offset. Picking a picture through the Texture setter, or changing the scale,
 * calls Generate, which redraws both the image and the preview. Setting Polygon alone does not
 * regenerate, so it has to be set before a texture is picked. OK is accepted only once an image
 * exists.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Fills a shape's outline with a texture picture: GeneratedImage covers the outline's
	/// bounds, holds the texture tiled (at the chosen scale) inside the outline and is clear
	/// outside it, and Offset is where its top left corner lies.
	/// </summary>
	public class TexturePaintForm : OkCancelForm
	{
		private PointCollection m_polygon;
		private Bitmap m_texture;
		private Bitmap m_generated;
		private Button m_textureButton = new Button();
		private NumericUpDown m_scale = Numeric(1, 1000, 100, 0);
		private PictureBox m_preview = new PictureBox();

		public TexturePaintForm()
		{
			Text = "Texture Paint";
			m_textureButton.Text = "Texture...";
			m_textureButton.Click += new EventHandler(m_textureButton_Click);
			AddRow("Texture", m_textureButton);
			AddRow("Scale (%)", m_scale);
			m_scale.ValueChanged += new EventHandler(m_scale_ValueChanged);
			m_preview.BorderStyle = BorderStyle.FixedSingle;
			m_preview.SizeMode = PictureBoxSizeMode.Zoom;
			m_preview.Size = new Size(300, 300);
			AddRow(null, m_preview);
		}

		public PointCollection Polygon
		{
			get { return m_polygon; }
			set { m_polygon = value; }
		}

		/// <summary>
		/// The texture picture; setting it makes the image again.
		/// </summary>
		private Bitmap Texture
		{
			get { return m_texture; }
			set
			{
				m_texture = value;
				Generate();
			}
		}

		public Bitmap GeneratedImage
		{
			get { return m_generated; }
		}

		/// <summary>
		/// The top left corner of the outline's bounds.
		/// </summary>
		public PointF Offset
		{
			get { return OutlineBounds(m_polygon.GetPoints()).Location; }
		}

		/// <summary>
		/// Returns the smallest rectangle that holds every point; for example, (10,20), (110,20)
		/// and (60,70) give X 10, Y 20, width 100, height 50.
		/// </summary>
		private static RectangleF OutlineBounds(PointF[] points)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (PointF p in points)
			{
				minX = Math.Min(minX, p.X);
				minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
			}
			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}

		private void Generate()
		{
			if (m_texture == null || m_polygon == null)
				return;
			PointF[] points = m_polygon.GetPoints();
			RectangleF bounds = OutlineBounds(points);
			// Width and height round up and are at least 1, so a flat or fractional outline still
			// gets a bitmap; the ARGB format keeps everything outside the outline transparent.
			Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width)), Math.Max(1, (int)Math.Ceiling(bounds.Height)), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			bmp.SetResolution(96, 96);
			using (Graphics g = Graphics.FromImage(bmp))
			using (TextureBrush brush = new TextureBrush(m_texture, WrapMode.Tile))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// A scale value of 150 gives 1.5, so each tile is drawn half again as large as the
				// picture.
				float scale = (float)m_scale.Value / 100f;
				brush.ScaleTransform(scale, scale);
				// Shifts the bounds' corner to the bitmap's origin, so in the example the point
				// (10,20) lands on pixel 0,0.
				g.TranslateTransform(-bounds.X, -bounds.Y);
				g.FillPolygon(brush, points);
			}
			m_generated = bmp;
			m_preview.Image = bmp;
		}

		protected override bool Accept()
		{
			return m_generated != null;
		}

		private void m_scale_ValueChanged(object sender, EventArgs e)
		{
			Generate();
		}

		private void m_textureButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "All Pictures|*.png;*.bmp;*.gif;*.jpg;*.tif";
			if (dialog.ShowDialog() != DialogResult.OK)
				return;
			try
			{
				// Copies the loaded picture so that the bitmap read from the file, and with it the
				// file, is released when the using block ends.
				using (Bitmap file = new Bitmap(dialog.FileName))
					Texture = new Bitmap(file);
			}
			catch (Exception error)
			{
				MessageBox.Show(error.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
