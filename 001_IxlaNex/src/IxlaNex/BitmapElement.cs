/*
 * Holds a bitmap as a drawable, hit-testable document variable, together with an opacity,
 * destination points and a source rectangle. Draw renders the image through IGraphics with the
 * opacity applied, and TestHit maps a point back into bitmap pixels to check it against their
 * opacity. Save and Read write and read the same sequence: length-prefixed PNG bytes, alpha,
 * points, then rectangle. Any change to one side must be mirrored on the other.
 */
using System;
using SvenLib;

namespace IxlaNex
{
	public class BitmapElement : IElementTestHit, I2DDraw, ExpressionLib.IOptimizable, IStreamSave, ICompability, IImage, IVariable
	{
		private System.Drawing.Bitmap m_bitmap;
		private float m_alpha = 1.0f;
		private PointCollection m_destPoints;
		private System.Drawing.RectangleF m_sourceRectangle = new System.Drawing.RectangleF();

		[System.ComponentModel.Editor(typeof(ImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(ImageConverter))]
		public System.Drawing.Bitmap Image
		{
			get
			{
				return this.m_bitmap;
			}

			// The event fires before the field is assigned, so a handler that reads Image during
			// it still sees the old bitmap.
			set
			{
				if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Bitmap"));

				this.m_bitmap = value;
			}
		}

		public float Alpha
		{
			get
			{
				return this.m_alpha;
			}

			set
			{
				// Clamps to the range 0 to 1 first, so 1.5 becomes 1.0 and -0.2 becomes 0, and
				// notifies only if the clamped value differs.
				if (value < 0)
					value = 0;
				else
					if (value > 1.0)
					value = 1.0f;

				if (value != m_alpha)
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Alpha"));
				m_alpha = value;
			}
		}

		public PointCollection DestPoints
		{
			get { return m_destPoints; }
			set
			{
				if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DestRectangle"));

				m_destPoints = value;
			}
		}

		[System.ComponentModel.TypeConverter(typeof(RectangleFConverter))]
		public System.Drawing.RectangleF SourceRectangle
		{
			get
			{
				return this.m_sourceRectangle;
			}

			set
			{
				if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SourceRectangle"));

				this.m_sourceRectangle = value;
			}
		}

		#region IVariable Members

		public IVariable Copy()
		{
			// The bitmap and the point collection are shared by reference with the copy, unlike
			// CopyFrom, which duplicates the points.
			BitmapElement e = new BitmapElement();
			e.m_bitmap = this.m_bitmap;
			e.m_alpha = this.m_alpha;
			e.m_destPoints = this.m_destPoints;
			e.m_sourceRectangle = this.m_sourceRectangle;
			e.m_name = this.m_name;
			return e;
		}

		/// <summary>
		/// Goes through the property setters, so each assignment raises PropertyChanged. The cast
		/// throws for any other element type.
		/// </summary>
		public void CopyFrom(IVariable variable)
		{
			BitmapElement e = (BitmapElement)variable;
			Image = e.m_bitmap;
			Alpha = e.m_alpha;
			DestPoints = e.m_destPoints != null ? e.m_destPoints.Copy() : null;
			this.SourceRectangle = e.m_sourceRectangle;
		}

		#endregion

		#region I2DDraw Members

		public void Draw(IGraphics g, IDrawOperation op)
		{
			if (m_bitmap != null)
			{
				try
				{
					System.Drawing.Imaging.ImageAttributes imgAttribute = new System.Drawing.Imaging.ImageAttributes();
					// An identity matrix except the alpha row, which scales each pixel's alpha by
					// m_alpha, so 0.5 draws the image half transparent.
					imgAttribute.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(
						new float[][]{
								  new float[]{1, 0, 0, 0, 0},
								  new float[]{0, 1, 0, 0, 0},
								  new float[]{0, 0, 1, 0, 0},
								  new float[]{0, 0, 0, m_alpha, 0},
								  new float[]{0, 0, 0, 0, 1}
							  }));

					// A null point collection throws here, and the empty catch swallows that and
					// any drawing error, so nothing is drawn.
					g.DrawImage(m_bitmap, m_destPoints.GetPoints(), m_sourceRectangle, imgAttribute);
				}
				catch
				{
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region IOptimizable Members

		[System.ComponentModel.Browsable(false)]
		public ExpressionLib.PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		#endregion

		#region IStreamSave Members

		public void Read(object sender, System.IO.BinaryReader r)
		{
			// A count of 0 means Save stored no bitmap. Otherwise exactly count PNG bytes follow,
			// and they are decoded back into a Bitmap.
			int count = r.ReadInt32();
			if (count > 0)
			{
				byte[] bx = r.ReadBytes(count);
				System.IO.MemoryStream ms = new System.IO.MemoryStream(bx);
				m_bitmap = new System.Drawing.Bitmap(ms);
			}
			else
				m_bitmap = null;

			this.m_alpha = r.ReadSingle();
			this.m_destPoints = QuarinoDocument.ReadPointCollection(r);
			this.m_sourceRectangle = QuarinoDocument.ReadRectangleF(r);
		}

		public void Save(object sender, System.IO.BinaryWriter w)
		{
			if (m_bitmap != null)
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				m_bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);	// hack for 8bpp Images
				int count = (int)ms.Length;
				w.Write(count);
				w.Write(ms.ToArray(), 0, count);
				ms.Close();
			}
			else
				w.Write((int)0);

			w.Write((float)this.m_alpha);
			QuarinoDocument.SavePointCollection(w, m_destPoints);
			QuarinoDocument.SaveRectangleF(w, m_sourceRectangle);
		}

		#endregion

		#region IElementTestHit Members

		/// <summary>
		/// A hit needs at least three destination points, a nonzero alpha and a bitmap.
		/// </summary>
		public bool TestHit(float x, float y, ref bool exitTest)
		{
			if (m_destPoints != null && m_destPoints.Count >= 3)
				if (m_alpha != 0 && m_bitmap != null)
				{
					System.Drawing.PointF p0 = m_destPoints[0];
					System.Drawing.PointF p1 = m_destPoints[1];
					System.Drawing.PointF p2 = m_destPoints[2];
					System.Drawing.PointF p3 = Vecmath.Subtract(p1, p0);
					// Completes the parallelogram as p2 + (p1 - p0). For example, p0=(0,0),
					// p1=(10,0) and p2=(0,5) give p4=(10,5).
					System.Drawing.PointF p4 = Vecmath.Add(p2, p3);

					System.Drawing.PointF[] quad = new System.Drawing.PointF[] { p0, p1, p2, p4 };

					System.Drawing.PointF p = ImageLib.ImageMath.SourcePoint(new System.Drawing.PointF(x, y), quad, m_bitmap.Width, m_bitmap.Height);
					// The mapped point must fall strictly past 0 and within the last pixel index,
					// and the pixel's alpha must exceed 50, so near-transparent pixels do not
					// count as hits.
					if (p.X > 0 && p.Y > 0 && p.X <= m_bitmap.Width - 1 && p.Y <= m_bitmap.Height - 1)
						if (m_bitmap.GetPixel((int)p.X, (int)p.Y).A > 50)
							return true;
				}
			return false;
		}

		#endregion

		#region ICompability Members

		[System.ComponentModel.Browsable(false)]
		public int Version
		{
			get { return 17; }
		}

		#endregion


		#region IVariable Members

		string m_name;
		[System.ComponentModel.Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		#endregion
	}
}
