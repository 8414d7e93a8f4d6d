/*
 * Holds the data of a skew: four corner points, a source rectangle and a draw mode. Each setter
 * raises PropertyChanged before storing, so a handler reading the property still sees the old
 * value. Copy duplicates every field including the name. CopyFrom goes through the setters, so
 * listeners hear each change, and it keeps its own name. Save and Read use the same binary field
 * order, and Read writes the fields directly without raising events.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Maps SourceRectangle onto the four corners Pos1 (top left), Pos2 (top right), Pos3 (bottom
	/// left) and Pos4 (bottom right); its draw operation draws the children through that map.
	/// </summary>
	public class SkewElement : IStreamSave, IVariable, IOptimizable
	{
		/// <summary>
		/// The default corners equal the corners of the default source rectangle, so the map starts
		/// as identity. Point (0,0) gets u = v = 0.5, all four weights 0.25, and maps back to
		/// (0,0).
		/// </summary>
		private PointF m_pos1 = new PointF(-100, -100);
		private PointF m_pos2 = new PointF(100, -100);
		private PointF m_pos3 = new PointF(-100, 100);
		private PointF m_pos4 = new PointF(100, 100);
		private RectangleF m_sourceRectangle = new RectangleF(-100, -100, 200, 200);
		private DRAW_MODE m_drawMode = DRAW_MODE.BILINEAR;
		private string m_name;

		public PointF Pos1
		{
			get { return m_pos1; }
			set
			{
				if (m_pos1 != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pos1"));
				m_pos1 = value;
			}
		}

		public PointF Pos2
		{
			get { return m_pos2; }
			set
			{
				if (m_pos2 != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pos2"));
				m_pos2 = value;
			}
		}

		public PointF Pos3
		{
			get { return m_pos3; }
			set
			{
				if (m_pos3 != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pos3"));
				m_pos3 = value;
			}
		}

		public PointF Pos4
		{
			get { return m_pos4; }
			set
			{
				if (m_pos4 != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pos4"));
				m_pos4 = value;
			}
		}

		public RectangleF SourceRectangle
		{
			get { return m_sourceRectangle; }
			set
			{
				if (m_sourceRectangle != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("SourceRectangle"));
				m_sourceRectangle = value;
			}
		}

		public DRAW_MODE DrawMode
		{
			get { return m_drawMode; }
			set
			{
				// Unlike the other setters, this raises PropertyChanged even when the value does
				// not change.
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("DrawMode"));
				m_drawMode = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public enum DRAW_MODE
		{
			BILINEAR = 0,
		}

		/// <summary>
		/// Maps points of the source rectangle in place, blending the four corners by where the
		/// point lies in the rectangle.
		/// </summary>
		public void TransformPoints(PointF[] points)
		{
			RectangleF rect = m_sourceRectangle;
			// With zero width or height the points are left unchanged, which avoids dividing by
			// zero.
			if (rect.Width == 0 || rect.Height == 0)
				return;
			for (int i = 0; i < points.Length; i++)
			{
				// u and v run from 0 at the left and top edges to 1 at the right and bottom.
				// Points outside the rectangle give values beyond 0..1, and the corners are
				// extrapolated. Example: (100,-100) gives u=1 and v=0, so only b=1 and the point
				// lands on Pos2.
				float u = (points[i].X - rect.X) / rect.Width;
				float v = (points[i].Y - rect.Y) / rect.Height;
				// The four weights always sum to 1, so equal corners map every point onto that one
				// corner.
				float a = (1 - u) * (1 - v), b = u * (1 - v), c = (1 - u) * v, d = u * v;
				points[i] = new PointF(a * m_pos1.X + b * m_pos2.X + c * m_pos3.X + d * m_pos4.X,
					a * m_pos1.Y + b * m_pos2.Y + c * m_pos3.Y + d * m_pos4.Y);
			}
		}

		public IVariable Copy()
		{
			SkewElement copy = new SkewElement();
			copy.m_pos1 = m_pos1;
			copy.m_pos2 = m_pos2;
			copy.m_pos3 = m_pos3;
			copy.m_pos4 = m_pos4;
			copy.m_sourceRectangle = m_sourceRectangle;
			copy.m_drawMode = m_drawMode;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// The cast throws if given any other variable type. m_name is not touched.
			SkewElement el = (SkewElement)variable;
			Pos1 = el.m_pos1;
			Pos2 = el.m_pos2;
			Pos3 = el.m_pos3;
			Pos4 = el.m_pos4;
			SourceRectangle = el.m_sourceRectangle;
			DrawMode = el.m_drawMode;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			// No property dependencies are declared.
			get { return null; }
		}

		/// <summary>
		/// Pos1, Pos2, Pos3, Pos4, SourceRectangle, DrawMode, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_pos1.X);
			w.Write(m_pos1.Y);
			w.Write(m_pos2.X);
			w.Write(m_pos2.Y);
			w.Write(m_pos3.X);
			w.Write(m_pos3.Y);
			w.Write(m_pos4.X);
			w.Write(m_pos4.Y);
			// The rectangle goes through the document's helper, so Read must use the matching
			// ReadRectangleF at the same position.
			QuarinoDocument.SaveRectangleF(w, m_sourceRectangle);
			w.Write((int)m_drawMode);
		}

		public void Read(object sender, BinaryReader r)
		{
			// C# evaluates arguments left to right, so X is read before Y, matching the order Save
			// wrote them.
			m_pos1 = new PointF(r.ReadSingle(), r.ReadSingle());
			m_pos2 = new PointF(r.ReadSingle(), r.ReadSingle());
			m_pos3 = new PointF(r.ReadSingle(), r.ReadSingle());
			m_pos4 = new PointF(r.ReadSingle(), r.ReadSingle());
			m_sourceRectangle = QuarinoDocument.ReadRectangleF(r);
			m_drawMode = (DRAW_MODE)r.ReadInt32();
		}
	}
}
