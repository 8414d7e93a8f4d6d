/*
 * Holds a tint setting, an amount and a target colour, that can be copied, watched for changes and
 * stored in a binary stream.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Tints everything drawn by the children of its draw operation toward TargetColor; Factor 0
	/// leaves the colours, 1 replaces them.
	/// </summary>
	public class ColorTransformElement : IStreamSave, IVariable, IOptimizable
	{
		private float m_factor = 0.5f;
		private Color m_targetColor = Color.Red;
		private string m_name;

		public float Factor
		{
			get { return m_factor; }
			set
			{
				// The event fires before the field changes, so handlers reading Factor see the old
				// value; an equal value raises nothing.
				if (m_factor != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Factor"));
				m_factor = value;
			}
		}

		public Color TargetColor
		{
			get { return m_targetColor; }
			set
			{
				if (m_targetColor != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("TargetColor"));
				m_targetColor = value;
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
			// Copy sets the fields directly and raises no event, unlike CopyFrom, which goes
			// through both setters and can raise two events, Factor first.
			ColorTransformElement copy = new ColorTransformElement();
			copy.m_factor = m_factor;
			copy.m_targetColor = m_targetColor;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			ColorTransformElement el = (ColorTransformElement)variable;
			Factor = el.m_factor;
			TargetColor = el.m_targetColor;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Factor, TargetColor, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_factor);
			w.Write(m_targetColor.ToArgb());
		}

		public void Read(object sender, BinaryReader r)
		{
			// Must read in the order Save writes: a 4-byte float, then a 32-bit ARGB integer; the
			// fields are set without raising PropertyChanged.
			m_factor = r.ReadSingle();
			m_targetColor = Color.FromArgb(r.ReadInt32());
		}
	}
}
