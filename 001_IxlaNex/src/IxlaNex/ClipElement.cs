using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A clip region, mostly set by a "name.Region" expression; the children of its draw
	/// operation are drawn only inside it. Null means no clipping.
	/// </summary>
	public class ClipElement : IStreamSave, IVariable, IOptimizable
	{
		private Region m_region = null;
		private string m_name;

		public ClipElement()
		{
		}

		public Region Region
		{
			get { return m_region; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Region"));
				m_region = value;
			}
		}

		#region IVariable Members

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			ClipElement copy = new ClipElement();
			copy.m_region = m_region == null ? null : m_region.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			ClipElement el = (ClipElement)variable;
			this.Region = el.m_region == null ? null : el.m_region.Clone();
		}

		#endregion

		#region IOptimizable Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		#endregion

		#region IStreamSave Members

		/// <summary>
		/// The region is stored as the rectangles that make it up: a count (-1 for none), then x,
		/// y, width and height of each.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			if (m_region == null)
			{
				w.Write(-1);
				return;
			}
			RectangleF[] rects = m_region.GetRegionScans(new Matrix());
			w.Write(rects.Length);
			foreach (RectangleF rect in rects)
			{
				QuarinoDocument.SaveRectangleF(w, rect);
			}
		}

		public void Read(object sender, BinaryReader r)
		{
			int count = r.ReadInt32();
			if (count < 0)
			{
				m_region = null;
				return;
			}
			m_region = new Region();
			m_region.MakeEmpty();
			for (int i = 0; i < count; i++)
			{
				m_region.Union(QuarinoDocument.ReadRectangleF(r));
			}
		}

		#endregion
	}
}
