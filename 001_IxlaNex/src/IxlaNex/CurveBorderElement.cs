/*
 * A closed smooth curve through its points, drawn as an outline with a pen and hit only on that
 * outline; it copies itself and saves the pen and points to a stream.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Closed smooth curve (cardinal spline) through its points, outlined.
	/// </summary>
	public class CurveBorderElement : PointShape, I2DDraw, IElementTestHit, IStreamSave, IBorder
	{
		private Pen m_pen = ElementDrawing.DefaultPen();

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set { m_pen = value; }
		}
		private string m_name;

		public CurveBorderElement()
		{
			// A new element starts as a 100-unit square centred on the origin, which is enough
			// points to be drawn at once.
			m_points.AddRange(new PointF[] { new PointF(-50, -50), new PointF(50, -50), new PointF(50, 50), new PointF(-50, 50) });
		}

		public override CURVE_TYPE CurveType
		{
			get { return CURVE_TYPE.SMOOTH; }
		}

		[Browsable(false)]
		public override string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// An empty path while there are too few points to make the shape.
		/// </summary>
		public GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			PointF[] points = m_points.GetPoints();
			// Three or more points make the closed curve. With 0 to 2 points the path is empty, so
			// Draw paints nothing and TestHit never hits.
			if (points.Length >= 3)
				path.AddClosedCurve(points);
			return path;
		}

		public void Draw(IGraphics g, IDrawOperation op)
		{
			ElementDrawing.DrawBorder(g, op, m_pen, CreatePath());
		}

		public bool TestHit(float x, float y, ref bool exitTest)
		{
			// A hit only counts on the pen's stroke, not inside the shape. On a miss exitTest is
			// left as it was; on a hit it is set.
			if (!ElementDrawing.HitBorder(CreatePath(), m_pen, x, y))
				return false;
			exitTest = true;
			return true;
		}

		public override IVariable Copy()
		{
			CurveBorderElement copy = new CurveBorderElement();
			// The copy gets the result of m_points.Copy() and a cloned pen, plus the name.
			copy.m_points = m_points.Copy();
			copy.m_pen = (Pen)m_pen.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			CurveBorderElement el = (CurveBorderElement)variable;
			// Takes the other element's pen object itself and a copy of its points; the name stays
			// as it is.
			Pen = el.Pen;
			Points = el.Points.Copy();
		}

		/// <summary>
		/// Pen, then the points.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			// Read must take the values back in this same order; the name is not written.
			QuarinoDocument.SavePen(w, m_pen);
			QuarinoDocument.SavePointCollection(w, m_points);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_pen = QuarinoDocument.ReadPen(r);
			m_points = QuarinoDocument.ReadPointCollection(r);
		}
	}
}
