using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// A smooth path through its points (Catmull-Rom), walked by a parameter from 0 at the first
	/// point to 1 at the last. Drawn alone it is the part from StartParam to EndParam in
	/// Resolution straight pieces; with children its draw operation places a copy of them on each
	/// piece.
	/// </summary>
	public class StrokeElement : PointShape, I2DDraw, IStreamSave, IBorder
	{
		private Pen m_pen = ElementDrawing.DefaultPen();
		private int m_resolution = 20;
		private float m_startParam = 0;
		private float m_endParam = 1;
		private bool m_rotateChildren = true;
		private string m_name;

		public StrokeElement()
		{
			m_points.AddRange(new PointF[] { new PointF(-100, 0), new PointF(0, -50), new PointF(100, 0) });
		}

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set { m_pen = value; }
		}

		public int Resolution
		{
			get { return m_resolution; }
			set { m_resolution = value < 1 ? 1 : value; }
		}

		public float StartParam
		{
			get { return m_startParam; }
			set { m_startParam = value; }
		}

		public float EndParam
		{
			get { return m_endParam; }
			set { m_endParam = value; }
		}

		public bool RotateChildren
		{
			get { return m_rotateChildren; }
			set { m_rotateChildren = value; }
		}

		public override CURVE_TYPE CurveType
		{
			get { return CURVE_TYPE.OPEN_SMOOTH; }
		}

		[Browsable(false)]
		public override string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// The point at parameter t; t outside 0..1 is clamped. The ends repeat the first and last
		/// point as their outer neighbours.
		/// </summary>
		public static PointF ComputePoint(PointCollection points, float t)
		{
			int n = points.Count;
			if (n == 0)
				return PointF.Empty;
			if (n == 1)
				return points[0];
			t = Math.Max(0, Math.Min(1, t));
			float s = t * (n - 1);
			int i = Math.Min((int)Math.Floor(s), n - 2);
			float u = s - i;
			PointF p0 = points[Math.Max(i - 1, 0)];
			PointF p1 = points[i];
			PointF p2 = points[i + 1];
			PointF p3 = points[Math.Min(i + 2, n - 1)];
			float u2 = u * u;
			float u3 = u2 * u;
			return new PointF(
				0.5f * (2 * p1.X + (p2.X - p0.X) * u + (2 * p0.X - 5 * p1.X + 4 * p2.X - p3.X) * u2 + (3 * p1.X - p0.X - 3 * p2.X + p3.X) * u3),
				0.5f * (2 * p1.Y + (p2.Y - p0.Y) * u + (2 * p0.Y - 5 * p1.Y + 4 * p2.Y - p3.Y) * u2 + (3 * p1.Y - p0.Y - 3 * p2.Y + p3.Y) * u3));
		}

		public GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			if (m_points.Count < 2)
				return path;
			PointF[] line = new PointF[m_resolution + 1];
			for (int i = 0; i <= m_resolution; i++)
				line[i] = ComputePoint(m_points, m_startParam + (m_endParam - m_startParam) * i / m_resolution);
			path.AddLines(line);
			return path;
		}

		public void Draw(IGraphics g, IDrawOperation op)
		{
			ElementDrawing.DrawBorder(g, op, m_pen, CreatePath());
		}

		public override IVariable Copy()
		{
			StrokeElement copy = new StrokeElement();
			copy.m_points = m_points.Copy();
			copy.m_pen = (Pen)m_pen.Clone();
			copy.m_resolution = m_resolution;
			copy.m_startParam = m_startParam;
			copy.m_endParam = m_endParam;
			copy.m_rotateChildren = m_rotateChildren;
			copy.m_name = m_name;
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			StrokeElement el = (StrokeElement)variable;
			Pen = el.Pen;
			m_resolution = el.m_resolution;
			m_startParam = el.m_startParam;
			m_endParam = el.m_endParam;
			m_rotateChildren = el.m_rotateChildren;
			Points = el.Points.Copy();
		}

		/// <summary>
		/// Pen, points, resolution, start and end parameter, then whether children turn.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePen(w, m_pen);
			QuarinoDocument.SavePointCollection(w, m_points);
			w.Write(m_resolution);
			w.Write(m_startParam);
			w.Write(m_endParam);
			w.Write(m_rotateChildren);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_pen = QuarinoDocument.ReadPen(r);
			m_points = QuarinoDocument.ReadPointCollection(r);
			m_resolution = r.ReadInt32();
			m_startParam = r.ReadSingle();
			m_endParam = r.ReadSingle();
			m_rotateChildren = r.ReadBoolean();
		}
	}
}
