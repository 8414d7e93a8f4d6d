/*
 * Wraps one rectangle and a name as an expression variable; the rectangle is changed through its
 * property, which raises PropertyChanged, and it is the only value that Save and Read put on the
 * stream.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named view of the figure: the rectangle of the figure that a camera or frame shows.
	/// </summary>
	public class ViewElement : IRectangle, IStreamSave, IVariable, IOptimizable
	{
		/// <summary>
		/// Default: 720 by 576 centred on the origin, from -360 to 360 in X and -288 to 288 in Y.
		/// </summary>
		private RectangleF m_rectangle = new RectangleF(-360, -288, 720, 576);
		private string m_name;

		public RectangleF Rectangle
		{
			get { return m_rectangle; }
			set
			{
				// Raised before the field is assigned, so a handler reading Rectangle still sees
				// the old value; an equal rectangle raises nothing.
				if (m_rectangle != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Rectangle"));
				m_rectangle = value;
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
			ViewElement copy = new ViewElement();
			copy.m_rectangle = m_rectangle;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			ViewElement el = (ViewElement)variable;
			Rectangle = el.m_rectangle;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Rectangle, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SaveRectangleF(w, m_rectangle);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_rectangle = QuarinoDocument.ReadRectangleF(r);
		}
	}
}
