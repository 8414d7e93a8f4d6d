/*
 * Base for boxed shapes: it keeps the raw x, y, width and height, announces their changes, and
 * gives subclasses helpers to copy, save and read the box. Subclasses supply drawing, the path,
 * hit testing and their own copy and stream format, calling CopyBoxTo or CopyBoxFrom and SaveBox
 * or ReadBox for their share. Rectangle is the view that drawing and tools use; X, Y, Width and
 * Height expose the raw values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Common part of the rectangle and ellipse elements: the box, its name and the change events.
	/// X, Y, Width and Height may be negative; Rectangle flips them to a positive box.
	/// </summary>
	public abstract class RectangleShape : IRectangle, IOptimizable, I2DDraw, IElementTestHit, IStreamSave, IVariable
	{
		/// <summary>
		/// The default box runs from (-100, -50) to (100, 50), a 200 by 100 box centred on the
		/// origin.
		/// </summary>
		private float m_x = -100;
		private float m_y = -50;
		private float m_width = 200;
		private float m_height = 100;
		private string m_name;

		[TypeConverter(typeof(RectangleFConverter))]
		public RectangleF Rectangle
		{
			get
			{
				RectangleF rect = new RectangleF(m_x, m_y, m_width, m_height);
				// A negative width moves X to the other edge: x 10 with width -30 becomes x -20
				// with width 30. Height is treated the same way.
				if (rect.Width < 0f)
				{
					rect.X = rect.X + rect.Width;
					rect.Width = -rect.Width;
				}
				if (rect.Height < 0f)
				{
					rect.Y = rect.Y + rect.Height;
					rect.Height = -rect.Height;
				}
				return rect;
			}
			set
			{
				// Announced on every set, even when the box does not change, and before the new
				// values are stored.
				OnPropertyChanged("Rectangle");
				m_x = value.X;
				m_y = value.Y;
				m_width = value.Width;
				m_height = value.Height;
			}
		}

		public float X
		{
			get { return m_x; }
			set
			{
				// These setters raise their event only when the value changes, and before storing
				// it.
				if (m_x != value)
					OnPropertyChanged("X");
				m_x = value;
			}
		}

		public float Y
		{
			get { return m_y; }
			set
			{
				if (m_y != value)
					OnPropertyChanged("Y");
				m_y = value;
			}
		}

		public float Width
		{
			get { return m_width; }
			set
			{
				if (m_width != value)
					OnPropertyChanged("Width");
				m_width = value;
			}
		}

		public float Height
		{
			get { return m_height; }
			set
			{
				if (m_height != value)
					OnPropertyChanged("Height");
				m_height = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public abstract GraphicsPath CreatePath();
		public abstract void Draw(IGraphics g, IDrawOperation op);
		public abstract bool TestHit(float x, float y, ref bool exitTest);
		public abstract IVariable Copy();
		public abstract void CopyFrom(IVariable variable);
		public abstract void Save(object sender, BinaryWriter w);
		public abstract void Read(object sender, BinaryReader r);

		protected void CopyBoxTo(RectangleShape copy)
		{
			// Writes the fields directly, so the copy raises no events; the name comes along,
			// unlike in CopyBoxFrom.
			copy.m_x = m_x;
			copy.m_y = m_y;
			copy.m_width = m_width;
			copy.m_height = m_height;
			copy.m_name = m_name;
		}

		protected void CopyBoxFrom(RectangleShape el)
		{
			// Goes through the setters, so each changed value raises its event; the name is not
			// copied.
			this.X = el.m_x;
			this.Y = el.m_y;
			this.Width = el.m_width;
			this.Height = el.m_height;
		}

		protected void SaveBox(BinaryWriter w)
		{
			// Raw values, possibly negative, in the order x, y, width, height; ReadBox reads the
			// same order.
			w.Write(m_x);
			w.Write(m_y);
			w.Write(m_width);
			w.Write(m_height);
		}

		protected void ReadBox(BinaryReader r)
		{
			// Fields are set directly, so loading raises no change events.
			m_x = r.ReadSingle();
			m_y = r.ReadSingle();
			m_width = r.ReadSingle();
			m_height = r.ReadSingle();
		}

		#region IOptimizable Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Rectangle is tied both ways to each of X, Y, Width and Height, since it is built from
		/// all four.
		/// </summary>
		private static PropertyDependicy[] s_propDeps = new PropertyDependicy[] {
			new PropertyDependicy("X", "Rectangle"),
			new PropertyDependicy("Rectangle", "X"),
			new PropertyDependicy("Y", "Rectangle"),
			new PropertyDependicy("Rectangle", "Y"),
			new PropertyDependicy("Width", "Rectangle"),
			new PropertyDependicy("Rectangle", "Width"),
			new PropertyDependicy("Height", "Rectangle"),
			new PropertyDependicy("Rectangle", "Height")
		};

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return s_propDeps; }
		}

		#endregion
	}
}
