using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Anchors a layer: a named group of drawings in the draw order, drawn in order.
	/// </summary>
	public class LayerElement : IStreamSave, IVariable, IOptimizable
	{
		private string m_name;

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			LayerElement copy = new LayerElement();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			LayerElement el = (LayerElement)variable;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Nothing of its own is stored.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
		}

		public void Read(object sender, BinaryReader r)
		{
		}
	}
}
