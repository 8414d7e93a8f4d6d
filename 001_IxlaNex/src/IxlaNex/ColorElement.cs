/*
 * Holds one named colour that can be copied, watched for changes and written to or read from a
 * binary stream as a single 32-bit ARGB integer.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named colour of a figure, stored as ARGB.
	/// </summary>
	public class ColorElement : IStreamSave, IVariable, IOptimizable
	{
		private Color m_color = Color.Black;
		private string m_name;

		public Color Color
		{
			get { return m_color; }
			set
			{
				// Handlers run before m_color is assigned, so reading Color inside them still
				// gives the old value; setting an equal colour raises nothing.
				if (m_color != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Color"));
				m_color = value;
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
			ColorElement copy = new ColorElement();
			copy.m_color = m_color;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// Goes through the Color setter, so PropertyChanged can fire; the name stays as it is.
			Color = ((ColorElement)variable).m_color;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_color.ToArgb());
		}

		public void Read(object sender, BinaryReader r)
		{
			m_color = Color.FromArgb(r.ReadInt32());
		}
	}
}
