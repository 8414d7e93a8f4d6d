/*
 * Stores a repeat's count and per-copy step as a calculator variable; RepeatDrawOperation builds
 * its step matrix from Offset, Rotate and Scale and applies it once more for each copy. Setters
 * raise PropertyChanged only on a real change.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Draws the children of its repeat draw operation Items times, each copy moved by Offset,
	/// turned by Rotate (radians) and scaled by Scale once more than the one before.
	/// </summary>
	public class RepeatElement : IStreamSave, IVariable, IOptimizable
	{
		/// <summary>
		/// With these defaults three copies are drawn, at x 0, 50 and 100, unturned and unscaled.
		/// </summary>
		private int m_items = 3;
		private PointF m_offset = new PointF(50, 0);
		private float m_rotate = 0f;
		private PointF m_scale = new PointF(1, 1);
		private string m_name;

		public int Items
		{
			get { return m_items; }
			set
			{
				if (m_items != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Items"));
				m_items = value;
			}
		}

		public PointF Offset
		{
			get { return m_offset; }
			set
			{
				if (m_offset != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Offset"));
				m_offset = value;
			}
		}

		/// <summary>
		/// Radians; RepeatDrawOperation converts to degrees for the matrix, so 3.14159 turns each
		/// copy about half a turn past the one before.
		/// </summary>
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

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			RepeatElement copy = new RepeatElement();
			copy.m_items = m_items;
			copy.m_offset = m_offset;
			copy.m_rotate = m_rotate;
			copy.m_scale = m_scale;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			RepeatElement el = (RepeatElement)variable;
			// Goes through the setters so subscribers are told; Name is kept as it is.
			Items = el.m_items;
			Offset = el.m_offset;
			Rotate = el.m_rotate;
			Scale = el.m_scale;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Items, Offset, Rotate, Scale, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			// Writes 24 bytes: one int and five floats.
			w.Write(m_items);
			w.Write(m_offset.X);
			w.Write(m_offset.Y);
			w.Write(m_rotate);
			w.Write(m_scale.X);
			w.Write(m_scale.Y);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_items = r.ReadInt32();
			// C# evaluates arguments left to right, so X is read before Y, matching Save; fields
			// are set directly and raise no event.
			m_offset = new PointF(r.ReadSingle(), r.ReadSingle());
			m_rotate = r.ReadSingle();
			m_scale = new PointF(r.ReadSingle(), r.ReadSingle());
		}
	}
}
