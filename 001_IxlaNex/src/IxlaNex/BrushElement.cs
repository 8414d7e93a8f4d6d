using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named brush that filled shapes take through a reference to its Brush; setting Color
	/// makes it a solid brush of that colour.
	/// </summary>
	public class BrushElement : IStreamSave, IVariable, IOptimizable
	{
		private QuarinoBrush m_brush = new QuarinoSolidBrush(Color.SkyBlue);
		private string m_name;

		[Editor(typeof(BrushEditor), typeof(UITypeEditor))]
		public QuarinoBrush Brush
		{
			get { return m_brush; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Brush"));
				m_brush = value;
			}
		}

		/// <summary>
		/// The colour of a solid brush; a gradient brush reports its start colour.
		/// </summary>
		public Color Color
		{
			get
			{
				if (m_brush is QuarinoGradientBrush)
					return ((QuarinoGradientBrush)m_brush).FromColor;
				return ((QuarinoSolidBrush)m_brush).Color;
			}
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Color"));
				Brush = new QuarinoSolidBrush(value);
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
			BrushElement copy = new BrushElement();
			copy.m_brush = m_brush.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			Brush = ((BrushElement)variable).m_brush.Clone();
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		private static PropertyDependicy[] s_propDeps = new PropertyDependicy[] {
			new PropertyDependicy("Color", "Brush"),
			new PropertyDependicy("Brush", "Color")
		};

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return s_propDeps; }
		}

		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SaveBrush(w, m_brush);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_brush = QuarinoDocument.ReadBrush(r);
		}
	}
}
