/*
 * A point shape drawn as an open cardinal curve over part of its point list. CreatePath turns the
 * two indices into a span of points. Draw and TestHit both build a fresh path from it, so a change
 * to the points or indices shows at the next draw or hit test. Save and Read keep pen, points and
 * indices in one order.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Open smooth curve drawn with its pen from point StartIndex to point EndIndex; a negative
	/// index counts from the end (-1 is the last point). Points outside that range only bend the
	/// ends of the curve.
	/// </summary>
	public class OpenCurveElement : PointShape, I2DDraw, IElementTestHit, IStreamSave, IBorder
	{
		private Pen m_pen = ElementDrawing.DefaultPen();
		private int m_startIndex = 0;
		private int m_endIndex = -1;
		private string m_name;

		public OpenCurveElement()
		{
			// The three default points make one arch from (-50, 0) over (0, -50) to (50, 0).
			m_points.AddRange(new PointF[] { new PointF(-50, 0), new PointF(0, -50), new PointF(50, 0) });
		}

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set { m_pen = value; }
		}

		public int StartIndex
		{
			get { return m_startIndex; }
			set { m_startIndex = value; }
		}

		public int EndIndex
		{
			get { return m_endIndex; }
			set { m_endIndex = value; }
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

		public GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			PointF[] points = m_points.GetPoints();
			// Example with 5 points: StartIndex -2 gives 3 and EndIndex -1 gives 4, so one segment
			// from point 3 to point 4 is drawn.
			int start = m_startIndex < 0 ? points.Length + m_startIndex : m_startIndex;
			int end = m_endIndex < 0 ? points.Length + m_endIndex : m_endIndex;
			if (start < 0)
				start = 0;
			if (end > points.Length - 1)
				end = points.Length - 1;
			if (end > start)
				path.AddCurve(points, start, end - start, 0.5f);
			return path;
		}

		public void Draw(IGraphics g, IDrawOperation op)
		{
			ElementDrawing.DrawBorder(g, op, m_pen, CreatePath());
		}

		public bool TestHit(float x, float y, ref bool exitTest)
		{
			if (!ElementDrawing.HitBorder(CreatePath(), m_pen, x, y))
				return false;
			// exitTest is set only on a hit, which stops the test at this element.
			exitTest = true;
			return true;
		}

		public override IVariable Copy()
		{
			OpenCurveElement copy = new OpenCurveElement();
			copy.m_points = m_points.Copy();
			copy.m_pen = (Pen)m_pen.Clone();
			copy.m_startIndex = m_startIndex;
			copy.m_endIndex = m_endIndex;
			copy.m_name = m_name;
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			OpenCurveElement el = (OpenCurveElement)variable;
			// Copy clones the pen, but this line takes el's Pen object itself.
			Pen = el.Pen;
			m_startIndex = el.m_startIndex;
			m_endIndex = el.m_endIndex;
			Points = el.Points.Copy();
		}

		/// <summary>
		/// Pen, points, then the start and end index.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePen(w, m_pen);
			QuarinoDocument.SavePointCollection(w, m_points);
			w.Write(m_startIndex);
			w.Write(m_endIndex);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_pen = QuarinoDocument.ReadPen(r);
			m_points = QuarinoDocument.ReadPointCollection(r);
			m_startIndex = r.ReadInt32();
			m_endIndex = r.ReadInt32();
		}
	}
}
