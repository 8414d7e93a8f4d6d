using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Anchors a group that is drawn only in design mode (guides, helper shapes).
	/// </summary>
	public class DesignElement : IStreamSave, IVariable, IOptimizable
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
			DesignElement copy = new DesignElement();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			DesignElement el = (DesignElement)variable;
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
