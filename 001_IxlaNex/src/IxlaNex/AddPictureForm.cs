using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Shows a picture and lets the user click the two ends of the bone it is attached to: the
	/// first click sets control point 1, the next control point 2, and so on by turns. The points
	/// are in picture pixels; Result is the picture.
	/// </summary>
	public class AddPictureForm : OkCancelForm
	{
		private const int MAX_VIEW = 480;

		private Bitmap m_picture;
		private PictureBox m_view = new PictureBox();
		private Label m_info = new Label();
		private PointF m_p1;
		private PointF m_p2;
		private bool m_nextIsFirst = true;

		public AddPictureForm()
		{
			Text = "Add Picture";
			m_info.Size = new Size(MAX_VIEW, 32);
			m_info.Text = "Click the start of the bone, then its end.";
			AddRow(null, m_info);
			m_view.BorderStyle = BorderStyle.FixedSingle;
			m_view.SizeMode = PictureBoxSizeMode.StretchImage;
			m_view.Size = new Size(MAX_VIEW, MAX_VIEW);
			m_view.MouseDown += new MouseEventHandler(m_view_MouseDown);
			m_view.Paint += new PaintEventHandler(m_view_Paint);
			AddRow(null, m_view);
		}

		/// <summary>
		/// Pixels of the picture per pixel of the view.
		/// </summary>
		private float ViewScale
		{
			get { return Math.Max(1f, Math.Max(m_picture.Width, m_picture.Height) / (float)MAX_VIEW); }
		}

		/// <summary>
		/// Setting it shows the picture, with the bone running from its top centre to its bottom
		/// centre.
		/// </summary>
		public Bitmap Picture
		{
			get { return m_picture; }
			set
			{
				m_picture = value;
				float scale = ViewScale;
				m_view.Size = new Size((int)(value.Width / scale) + 2, (int)(value.Height / scale) + 2);
				m_view.Image = value;
				m_p1 = new PointF(value.Width / 2f, 0);
				m_p2 = new PointF(value.Width / 2f, value.Height);
			}
		}

		public Bitmap Result
		{
			get { return m_picture; }
		}

		public PointF ControlPoint1
		{
			get { return m_p1; }
			set { m_p1 = value; }
		}

		public PointF ControlPoint2
		{
			get { return m_p2; }
			set { m_p2 = value; }
		}

		protected override bool Accept()
		{
			return m_picture != null && m_p1 != m_p2;
		}

		private void m_view_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_picture == null)
				return;
			PointF p = new PointF(e.X * ViewScale, e.Y * ViewScale);
			if (m_nextIsFirst)
				m_p1 = p;
			else
				m_p2 = p;
			m_nextIsFirst = !m_nextIsFirst;
			m_view.Invalidate();
		}

		/// <summary>
		/// Draws the bone over the picture.
		/// </summary>
		private void m_view_Paint(object sender, PaintEventArgs e)
		{
			if (m_picture == null)
				return;
			float scale = ViewScale;
			PointF a = new PointF(m_p1.X / scale, m_p1.Y / scale);
			PointF b = new PointF(m_p2.X / scale, m_p2.Y / scale);
			using (Pen pen = new Pen(Color.Red, 3))
				e.Graphics.DrawLine(pen, a, b);
			e.Graphics.FillEllipse(Brushes.Blue, a.X - 4, a.Y - 4, 8, 8);
			e.Graphics.FillEllipse(Brushes.Green, b.X - 4, b.Y - 4, 8, 8);
		}
	}
}
