using System.Collections;
using System.Drawing;
using IxlaNex;

namespace FlashLib
{
	/// <summary>
	/// Outlines that Swf writes as one shape character: closed polygons and open polylines in
	/// drawing coordinates, filled with Brush and stroked with Pen where these are set. A shape
	/// handed to Swf.BeginRegion only needs its polygons.
	/// </summary>
	public class Shape
	{
		private ArrayList m_outlines = new ArrayList();
		private ArrayList m_closed = new ArrayList();
		private Pen m_pen;
		private QuarinoBrush m_brush;

		public Shape()
		{
		}

		public Shape(Pen pen, QuarinoBrush brush)
		{
			m_pen = pen;
			m_brush = brush;
		}

		public Pen Pen
		{
			get{return m_pen;}
		}

		public QuarinoBrush Brush
		{
			get{return m_brush;}
		}

		public int Count
		{
			get{return m_outlines.Count;}
		}

		/// <summary>
		/// Adds a closed polygon; its last point joins the first.
		/// </summary>
		public void AddPolygon(PointF[] points)
		{
			AddOutline(points, true);
		}

		public void AddOutline(PointF[] points, bool closed)
		{
			if(points != null && points.Length > 1)
			{
				m_outlines.Add(points);
				m_closed.Add(closed);
			}
		}

		public PointF[] GetOutline(int index)
		{
			return (PointF[])m_outlines[index];
		}

		public bool IsClosed(int index)
		{
			return (bool)m_closed[index];
		}
	}
}
