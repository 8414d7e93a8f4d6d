using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Bends space so that each base point lands on its control point; any other point moves by
	/// the control point offsets weighted by inverse squared distance. Its draw operation warps
	/// either its image (over a grid of Units cells a side) or its child drawings.
	/// </summary>
	public class DeformElement : IStreamSave, IVariable, IOptimizable
	{
		private PointCollection m_basePoints = new PointCollection();
		private PointCollection m_controlPoints = new PointCollection();
		private Bitmap m_image = null;
		private int m_units = 10;
		private bool m_dirty = true;
		private string m_name;

		public PointCollection BasePoints
		{
			get { return m_basePoints; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("BasePoints"));
				m_basePoints = value;
				m_dirty = true;
			}
		}

		public PointCollection ControlPoints
		{
			get { return m_controlPoints; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ControlPoints"));
				m_controlPoints = value;
				m_dirty = true;
			}
		}

		[Editor(typeof(ImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Bitmap Image
		{
			get { return m_image; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Image"));
				m_image = value;
				m_dirty = true;
			}
		}

		public int Units
		{
			get { return m_units; }
			set
			{
				m_units = value < 1 ? 1 : value;
				m_dirty = true;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Moves the points in place. Points are left alone when there are no base points or the
		/// two lists differ in length.
		/// </summary>
		public void TransformPoints(PointF[] points)
		{
			PointF[] bases = m_basePoints.GetPoints();
			PointF[] controls = m_controlPoints.GetPoints();
			if (bases.Length == 0 || bases.Length != controls.Length)
				return;
			for (int i = 0; i < points.Length; i++)
			{
				PointF p = points[i];
				double wSum = 0, dx = 0, dy = 0;
				int exact = -1;
				for (int j = 0; j < bases.Length; j++)
				{
					double ox = p.X - bases[j].X, oy = p.Y - bases[j].Y;
					double d2 = ox * ox + oy * oy;
					if (d2 < 1e-10)
					{
						exact = j;
						break;
					}
					double w = 1.0 / d2;
					wSum += w;
					dx += w * (controls[j].X - bases[j].X);
					dy += w * (controls[j].Y - bases[j].Y);
				}
				if (exact >= 0)
					points[i] = controls[exact];
				else
					points[i] = new PointF((float)(p.X + dx / wSum), (float)(p.Y + dy / wSum));
			}
		}

		/// <summary>
		/// The deformed corners of a grid of Units by Units cells over the image, or null when
		/// there is nothing to deform. dirty is set when something changed since the last call.
		/// </summary>
		public PointF[,] ComputeGrid(ref bool dirty)
		{
			if (m_image == null || m_basePoints.Count == 0 || m_basePoints.Count != m_controlPoints.Count)
				return null;
			dirty = m_dirty;
			m_dirty = false;
			int n = m_units + 1;
			PointF[] flat = new PointF[n * n];
			for (int y = 0; y < n; y++)
				for (int x = 0; x < n; x++)
					flat[y * n + x] = new PointF(m_image.Width * x / (float)m_units, m_image.Height * y / (float)m_units);
			TransformPoints(flat);
			PointF[,] grid = new PointF[n, n];
			for (int y = 0; y < n; y++)
				for (int x = 0; x < n; x++)
					grid[x, y] = flat[y * n + x];
			return grid;
		}

		public IVariable Copy()
		{
			DeformElement copy = new DeformElement();
			copy.m_basePoints = m_basePoints.Copy();
			copy.m_controlPoints = m_controlPoints.Copy();
			copy.m_image = m_image;
			copy.m_units = m_units;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			DeformElement el = (DeformElement)variable;
			BasePoints = el.m_basePoints.Copy();
			ControlPoints = el.m_controlPoints.Copy();
			Image = el.m_image;
			Units = el.m_units;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Base points, control points, units, then the image as a PNG byte count and bytes (0
		/// for none), as ImageElement stores it.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePointCollection(w, m_basePoints);
			QuarinoDocument.SavePointCollection(w, m_controlPoints);
			w.Write(m_units);
			if (m_image == null)
			{
				w.Write(0);
				return;
			}
			MemoryStream stream = new MemoryStream();
			m_image.Save(stream, ImageFormat.Png);
			w.Write((int)stream.Length);
			w.Write(stream.ToArray());
		}

		public void Read(object sender, BinaryReader r)
		{
			m_basePoints = QuarinoDocument.ReadPointCollection(r);
			m_controlPoints = QuarinoDocument.ReadPointCollection(r);
			m_units = r.ReadInt32();
			int pngSize = r.ReadInt32();
			m_image = pngSize > 0 ? new Bitmap(new MemoryStream(r.ReadBytes(pngSize))) : null;
			m_dirty = true;
		}
	}
}
