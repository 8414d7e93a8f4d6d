/*
 * Models a straight line element as two end points and a pen held in fields. On each draw and hit
 * test the line is rebuilt as a one-segment GraphicsPath and handed to ElementDrawing. Save and
 * Read handle the pen followed by four floats, in the same order.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A straight line between two points, drawn with its pen.
	/// </summary>
	public class LineElement : ILine, I2DDraw, IElementTestHit, IStreamSave, IBorder, IOptimizable
	{
		/// <summary>
		/// By default the line spans 100 units along the x axis, centred on the origin.
		/// </summary>
		private PointF m_fromPoint = new PointF(-50, 0);
		private PointF m_toPoint = new PointF(50, 0);
		private Pen m_pen = ElementDrawing.DefaultPen();
		private string m_name;

		public PointF FromPoint
		{
			get { return m_fromPoint; }
			set
			{
				// PropertyChanged is raised only when the value differs, and before the field is
				// updated, so a handler still reads the old point.
				if (m_fromPoint != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("FromPoint"));
				m_fromPoint = value;
			}
		}

		public PointF ToPoint
		{
			get { return m_toPoint; }
			set
			{
				if (m_toPoint != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ToPoint"));
				m_toPoint = value;
			}
		}

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set
			{
				// Unlike the points, the pen raises PropertyChanged on every set, even when the
				// same pen is assigned.
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pen"));
				m_pen = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		private GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddLine(m_fromPoint, m_toPoint);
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
			// A hit sets exitTest to true; a miss leaves it as it was.
			exitTest = true;
			return true;
		}

		public IVariable Copy()
		{
			LineElement copy = new LineElement();
			copy.m_fromPoint = m_fromPoint;
			copy.m_toPoint = m_toPoint;
			// The pen is cloned so the copy has its own pen object; CopyFrom, by contrast, assigns
			// the other element's pen itself.
			copy.m_pen = (Pen)m_pen.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			LineElement el = (LineElement)variable;
			FromPoint = el.m_fromPoint;
			ToPoint = el.m_toPoint;
			Pen = el.m_pen;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Pen, then the from and to point.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePen(w, m_pen);
			w.Write(m_fromPoint.X);
			w.Write(m_fromPoint.Y);
			w.Write(m_toPoint.X);
			w.Write(m_toPoint.Y);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_pen = QuarinoDocument.ReadPen(r);
			// Reads in the order Save writes: the pen first, then X and Y of each point. C#
			// evaluates arguments left to right, so X is read before Y.
			m_fromPoint = new PointF(r.ReadSingle(), r.ReadSingle());
			m_toPoint = new PointF(r.ReadSingle(), r.ReadSingle());
		}
	}
}
