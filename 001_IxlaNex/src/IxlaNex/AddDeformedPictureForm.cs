using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Shows a picture and lets the user click the points that deform it (the corners and the
	/// centre to start with). ResultDocument is a figure holding the picture in a deform node
	/// whose control points follow a point element at each clicked place, so moving the points
	/// bends the picture.
	/// </summary>
	public class AddDeformedPictureForm : OkCancelForm
	{
		private const int MAX_VIEW = 480;

		private Bitmap m_image;
		private PictureBox m_view = new PictureBox();
		private Button m_clearButton = new Button();
		private System.Collections.ArrayList m_points = new System.Collections.ArrayList();
		private QuarinoDocument m_result;

		public AddDeformedPictureForm()
		{
			Text = "Add Deformed Picture";
			m_clearButton.Text = "Clear Points";
			m_clearButton.Click += new EventHandler(m_clearButton_Click);
			AddRow("Click to add points", m_clearButton);
			m_view.BorderStyle = BorderStyle.FixedSingle;
			m_view.SizeMode = PictureBoxSizeMode.StretchImage;
			m_view.Size = new Size(MAX_VIEW, MAX_VIEW);
			m_view.MouseDown += new MouseEventHandler(m_view_MouseDown);
			m_view.Paint += new PaintEventHandler(m_view_Paint);
			AddRow(null, m_view);
		}

		private float ViewScale
		{
			get { return Math.Max(1f, Math.Max(m_image.Width, m_image.Height) / (float)MAX_VIEW); }
		}

		public Bitmap OriginalImage
		{
			get { return m_image; }
			set
			{
				m_image = value;
				float scale = ViewScale;
				m_view.Size = new Size((int)(value.Width / scale) + 2, (int)(value.Height / scale) + 2);
				m_view.Image = value;
				float w = value.Width, h = value.Height;
				m_points.Clear();
				m_points.AddRange(new PointF[] { new PointF(0, 0), new PointF(w, 0), new PointF(w, h), new PointF(0, h), new PointF(w / 2, h / 2) });
			}
		}

		public QuarinoDocument ResultDocument
		{
			get { return m_result; }
		}

		protected override bool Accept()
		{
			if (m_image == null || m_points.Count == 0)
				return false;
			m_result = CreateDocument();
			return true;
		}

		/// <summary>
		/// The deform node with the picture, and a point element for each clicked place; the
		/// picture's centre lies at the figure's origin.
		/// </summary>
		private QuarinoDocument CreateDocument()
		{
			QuarinoDocument doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			PointF[] points = (PointF[])m_points.ToArray(typeof(PointF));
			string code = "PointCollection(";
			for (int i = 0; i < points.Length; i++)
			{
				PointElement point = new PointElement();
				point.Name = doc.Calculator.GenerateNewName("point");
				point.Pos = points[i];
				doc.Calculator.AddNew(point);
				EmptyDrawOperation op = new EmptyDrawOperation();
				op.Tag = point;
				doc.DrawOrderManager.AddChild(op);
				code += (i > 0 ? ";" : "") + point.Name + ".Pos";
			}
			DeformElement deform = new DeformElement();
			deform.Name = doc.Calculator.GenerateNewName("deform");
			deform.Image = m_image;
			deform.BasePoints = new PointCollection(points);
			deform.ControlPoints = new PointCollection(points);
			doc.Calculator.AddNew(deform);
			doc.Calculator.AddExpression(deform.Name + ".ControlPoints", code + ")");
			doc.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(deform));
			doc.Placement.Offset = new PointF(-m_image.Width / 2f, -m_image.Height / 2f);
			return doc;
		}

		private void m_view_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_image == null)
				return;
			m_points.Add(new PointF(e.X * ViewScale, e.Y * ViewScale));
			m_view.Invalidate();
		}

		private void m_clearButton_Click(object sender, EventArgs e)
		{
			m_points.Clear();
			m_view.Invalidate();
		}

		private void m_view_Paint(object sender, PaintEventArgs e)
		{
			if (m_image == null)
				return;
			float scale = ViewScale;
			foreach (PointF p in m_points)
				e.Graphics.FillEllipse(Brushes.Red, p.X / scale - 4, p.Y / scale - 4, 8, 8);
		}
	}
}
