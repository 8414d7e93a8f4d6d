/*
 * Holds a gradient's two colours, two points and spread mode as a named variable, and builds a new
 * QuarinoGradientBrush from them each time Brush is read. Setters raise PropertyChanged before
 * storing the value; the colour and point setters skip it when the value is unchanged, while
 * SpreadMode and Brush always raise it. Copy takes every field including the name, CopyFrom goes
 * through the setters so listeners hear each change, and Save and Read share one fixed order.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named gradient from FromColor at FromPoint to ToColor at ToPoint; filled shapes take it
	/// through a reference to its Brush.
	/// </summary>
	public class GradientBrushElement : IStreamSave, IVariable, IOptimizable, IEmptyDraw
	{
		/// <summary>
		/// Defaults run from white to black along a 200-unit horizontal line centred on the origin.
		/// </summary>
		private Color m_fromColor = Color.White;
		private Color m_toColor = Color.Black;
		private PointF m_fromPoint = new PointF(-100, 0);
		private PointF m_toPoint = new PointF(100, 0);
		private SPREAD_MODE m_spreadMode = SPREAD_MODE.REFLECT;
		private string m_name;

		public Color FromColor
		{
			get { return m_fromColor; }
			set
			{
				if (m_fromColor != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("FromColor"));
				m_fromColor = value;
			}
		}

		public Color ToColor
		{
			get { return m_toColor; }
			set
			{
				if (m_toColor != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ToColor"));
				m_toColor = value;
			}
		}

		public PointF FromPoint
		{
			get { return m_fromPoint; }
			set
			{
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

		public SPREAD_MODE SpreadMode
		{
			get { return m_spreadMode; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("SpreadMode"));
				m_spreadMode = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// These numbers are what Save writes and Read casts back, so renumbering them changes how
		/// saved files load.
		/// </summary>
		public enum SPREAD_MODE
		{
			REFLECT = 0,
			REPEAT = 1,
			RADIAL = 2,
		}

		/// <summary>
		/// A new brush from the five settings; setting it takes them from a gradient brush (any
		/// other brush gives its colour at both ends).
		/// </summary>
		[Editor(typeof(BrushEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public QuarinoBrush Brush
		{
			// Every field is a value type passed into a new brush, so editing the returned brush
			// does not change this element; assign Brush to apply an edit.
			get { return new QuarinoGradientBrush(m_fromColor, m_toColor, m_fromPoint, m_toPoint, m_spreadMode); }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Brush"));
				// A gradient brush replaces all five settings. A solid red brush makes both
				// colours red and keeps the points and spread mode. Any other value, null
				// included, changes nothing, though the notice has already fired. Fields are set
				// directly, so no per-property notice follows.
				QuarinoGradientBrush gradient = value as QuarinoGradientBrush;
				if (gradient != null)
				{
					m_fromColor = gradient.FromColor;
					m_toColor = gradient.ToColor;
					m_fromPoint = gradient.FromPoint;
					m_toPoint = gradient.ToPoint;
					m_spreadMode = gradient.SpreadMode;
				}
				else if (value is QuarinoSolidBrush)
				{
					m_fromColor = m_toColor = ((QuarinoSolidBrush)value).Color;
				}
			}
		}

		public IVariable Copy()
		{
			GradientBrushElement copy = new GradientBrushElement();
			copy.m_fromColor = m_fromColor;
			copy.m_toColor = m_toColor;
			copy.m_fromPoint = m_fromPoint;
			copy.m_toPoint = m_toPoint;
			copy.m_spreadMode = m_spreadMode;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// The cast throws InvalidCastException for another variable type; the name is left as
			// it is.
			GradientBrushElement el = (GradientBrushElement)variable;
			FromColor = el.m_fromColor;
			ToColor = el.m_toColor;
			FromPoint = el.m_fromPoint;
			ToPoint = el.m_toPoint;
			SpreadMode = el.m_spreadMode;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// FromColor, ToColor, FromPoint, ToPoint, SpreadMode, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			// Colours are written as ARGB ints, so a named colour reads back as an unnamed one
			// with the same ARGB value.
			w.Write(m_fromColor.ToArgb());
			w.Write(m_toColor.ToArgb());
			w.Write(m_fromPoint.X);
			w.Write(m_fromPoint.Y);
			w.Write(m_toPoint.X);
			w.Write(m_toPoint.Y);
			w.Write((int)m_spreadMode);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_fromColor = Color.FromArgb(r.ReadInt32());
			m_toColor = Color.FromArgb(r.ReadInt32());
			m_fromPoint = new PointF(r.ReadSingle(), r.ReadSingle());
			m_toPoint = new PointF(r.ReadSingle(), r.ReadSingle());
			m_spreadMode = (SPREAD_MODE)r.ReadInt32();
		}
	}
}
