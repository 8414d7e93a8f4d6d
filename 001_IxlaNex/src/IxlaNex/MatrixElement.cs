/*
 * Keeps one figure placement as four separate parts and converts it to and from a GDI+ Matrix. The
 * Matrix getter builds a matrix from the parts on every read. The point and vector helpers
 * transform through that matrix or its inverse. The Matrix setter runs GetMatrixInfo and then
 * CopyFrom, so the parts are replaced through their setters and PropertyChanged fires for each
 * part that differs. Save and Read handle seven floats in one order, and Read sets the fields
 * without raising events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A placement made of offset, rotation (radians), scale and shear. A point is sheared first,
	/// then scaled, rotated and moved by the offset.
	/// </summary>
	public class MatrixElement : IStreamSave, IVariable, IOptimizable
	{
		private PointF m_offset = new PointF(0, 0);
		private float m_rotate = 0;
		private PointF m_scale = new PointF(1, 1);
		private PointF m_shear = new PointF(0, 0);
		private string m_name;

		public MatrixElement()
		{
		}

		public PointF Offset
		{
			get { return m_offset; }
			set
			{
				// The event fires only when the value differs, and it fires before the field is
				// assigned, so a handler that reads Offset still gets the old value. The other
				// three setters work the same way.
				if (m_offset != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Offset"));
				m_offset = value;
			}
		}

		public float Rotate
		{
			get { return m_rotate; }
			set
			{
				if (m_rotate != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Rotate"));
				m_rotate = value;
			}
		}

		public PointF Scale
		{
			get { return m_scale; }
			set
			{
				if (m_scale != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Scale"));
				m_scale = value;
			}
		}

		public PointF Shear
		{
			get { return m_shear; }
			set
			{
				if (m_shear != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Shear"));
				m_shear = value;
			}
		}

		/// <summary>
		/// A new matrix built from the parts on every read; setting it splits the matrix back into
		/// offset, rotation, scale and a shear along X.
		/// </summary>
		[Browsable(false)]
		public Matrix Matrix
		{
			get
			{
				Matrix matrix = new Matrix();
				// Each call prepends, so Shear, the last call, acts on a point first and Translate
				// acts last.
				matrix.Translate(m_offset.X, m_offset.Y);
				// GDI+ takes degrees, so Rotate = π/2 becomes 90.
				matrix.Rotate((float)(m_rotate * 180.0 / Math.PI));
				matrix.Scale(m_scale.X, m_scale.Y);
				matrix.Shear(m_shear.X, m_shear.Y);
				return matrix;
			}
			set
			{
				CopyFrom(GetMatrixInfo(value));
			}
		}

		[Browsable(false)]
		public bool IsIdentity
		{
			get { return Matrix.IsIdentity; }
		}

		/// <summary>
		/// Splits a matrix into a MatrixElement: the X axis gives rotation and X scale, what is
		/// left of the Y axis gives the X shear and the Y scale.
		/// </summary>
		public static MatrixElement GetMatrixInfo(Matrix matrix)
		{
			// Elements is {m11, m12, m21, m22, dx, dy}, so (a, b) is where the X axis goes and (c,
			// d) is where the Y axis goes.
			float[] e = matrix.Elements;
			float a = e[0], b = e[1], c = e[2], d = e[3];
			MatrixElement info = new MatrixElement();
			float sx = (float)Math.Sqrt(a * a + b * b);
			float angle = (float)Math.Atan2(b, a);
			float cos = (float)Math.Cos(angle);
			float sin = (float)Math.Sin(angle);
			// Turning (c, d) back by angle gives (sx·shear, sy). Example: a 90° turn with scale
			// (2, 3) gives a=0, b=2, c=-3, d=0, so sx=2, angle=π/2, sy=3 and shear=0. A mirrored
			// matrix gives a negative sy.
			float sy = -sin * c + cos * d;
			// A zero X axis leaves nothing to divide by, so the shear becomes 0.
			float shear = sx == 0 ? 0 : (cos * c + sin * d) / sx;
			info.m_offset = new PointF(e[4], e[5]);
			info.m_rotate = angle;
			info.m_scale = new PointF(sx, sy);
			info.m_shear = new PointF(shear, 0);
			return info;
		}

		public PointF PointToParent(PointF p)
		{
			PointF[] pts = new PointF[] { p };
			Matrix.TransformPoints(pts);
			return pts[0];
		}

		public PointF PointToChild(PointF p)
		{
			PointF[] pts = new PointF[] { p };
			Matrix matrix = Matrix;
			// A matrix that can't be inverted, such as one with a zero scale, returns the point
			// unchanged.
			if (!matrix.IsInvertible)
				return p;
			matrix.Invert();
			matrix.TransformPoints(pts);
			return pts[0];
		}

		public PointF VectorToParent(PointF v)
		{
			PointF[] pts = new PointF[] { v };
			// TransformVectors ignores the offset, so only shear, scale and rotation apply.
			Matrix.TransformVectors(pts);
			return pts[0];
		}

		public PointF VectorToChild(PointF v)
		{
			PointF[] pts = new PointF[] { v };
			Matrix matrix = Matrix;
			if (!matrix.IsInvertible)
				return v;
			matrix.Invert();
			matrix.TransformVectors(pts);
			return pts[0];
		}

		#region IVariable Members

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Copy keeps the name. CopyFrom leaves this element's name alone and uses the setters, so
		/// its changes are reported.
		/// </summary>
		public IVariable Copy()
		{
			MatrixElement copy = new MatrixElement();
			copy.m_offset = m_offset;
			copy.m_rotate = m_rotate;
			copy.m_scale = m_scale;
			copy.m_shear = m_shear;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			MatrixElement el = (MatrixElement)variable;
			this.Offset = el.m_offset;
			this.Rotate = el.m_rotate;
			this.Scale = el.m_scale;
			this.Shear = el.m_shear;
		}

		#endregion

		#region IOptimizable Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Shared by all instances; a change to any part also counts as a change to Matrix.
		/// </summary>
		private static PropertyDependicy[] s_propDeps = new PropertyDependicy[] {
			new PropertyDependicy("Offset", "Matrix"),
			new PropertyDependicy("Rotate", "Matrix"),
			new PropertyDependicy("Scale", "Matrix"),
			new PropertyDependicy("Shear", "Matrix")
		};

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return s_propDeps; }
		}

		#endregion

		#region IStreamSave Members

		/// <summary>
		/// Offset, rotation, scale and shear as seven floats, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_offset.X);
			w.Write(m_offset.Y);
			w.Write(m_rotate);
			w.Write(m_scale.X);
			w.Write(m_scale.Y);
			w.Write(m_shear.X);
			w.Write(m_shear.Y);
		}

		public void Read(object sender, BinaryReader r)
		{
			// Must follow Save's order.
			m_offset = new PointF(r.ReadSingle(), r.ReadSingle());
			m_rotate = r.ReadSingle();
			m_scale = new PointF(r.ReadSingle(), r.ReadSingle());
			m_shear = new PointF(r.ReadSingle(), r.ReadSingle());
		}

		#endregion
	}
}
