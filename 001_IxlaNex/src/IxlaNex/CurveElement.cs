/*
 * A filled closed smooth curve through its points, painted with a QuarinoBrush and hit anywhere
 * inside its area; it copies itself and saves the brush and points to a stream.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Filled closed smooth curve (cardinal spline) through its points.
	/// </summary>
	public class CurveElement : PointShape, I2DDraw, IElementTestHit, IStreamSave, IFillShape
	{
		/// <summary>
		/// New elements are filled opaque sky blue.
		/// </summary>
		private QuarinoBrush m_brush = new QuarinoSolidBrush(Color.FromArgb(255, Color.SkyBlue));

		[Editor(typeof(BrushEditor), typeof(UITypeEditor))]
		public QuarinoBrush Brush
		{
			get { return m_brush; }
			set { m_brush = value; }
		}
		private string m_name;

		public CurveElement()
		{
			// Starts as a 100-unit square around the origin, so it is drawable at once.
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
			// With fewer than three points the path stays empty, so nothing is filled and no point
			// hits.
			if (points.Length >= 3)
				path.AddClosedCurve(points);
			return path;
		}

		public void Draw(IGraphics g, IDrawOperation op)
		{
			g.FillPath(op, m_brush, CreatePath());
		}

		public bool TestHit(float x, float y, ref bool exitTest)
		{
			// Hits anywhere inside the filled area. exitTest is never set here, so the caller's
			// flag stays as it was.
			return CreatePath().IsVisible(x, y);
		}

		public override IVariable Copy()
		{
			CurveElement copy = new CurveElement();
			copy.m_points = m_points.Copy();
			// The copy gets its own point collection from Copy and a cloned brush.
			copy.m_brush = m_brush.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			CurveElement el = (CurveElement)variable;
			// Shares the other element's brush object and copies its points; the name is kept.
			Brush = el.Brush;
			Points = el.Points.Copy();
		}

		/// <summary>
		/// Brush, then the points.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			// Read takes the brush and then the points, in this same order.
			QuarinoDocument.SaveBrush(w, m_brush);
			QuarinoDocument.SavePointCollection(w, m_points);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_brush = QuarinoDocument.ReadBrush(r);
			m_points = QuarinoDocument.ReadPointCollection(r);
		}
	}
}
