/*
 * Holds a list of depth numbers and a name as an expression variable. The list is replaced whole
 * through ZValues and rebuilt as a new collection by Copy and CopyFrom. It is streamed as a count
 * followed by that many floats.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Depth values, one for each child of its z-order draw operation by index; children with lower
	/// values are drawn first.
	/// </summary>
	public class ZOrderElement : IStreamSave, IVariable, IOptimizable
	{
		private NumberCollection m_zValues = new NumberCollection();
		private string m_name;

		public NumberCollection ZValues
		{
			get { return m_zValues; }
			set
			{
				// Raised on every set, even with the same collection, and before the field
				// changes.
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ZValues"));
				m_zValues = value;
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
			ZOrderElement copy = new ZOrderElement();
			// A separate collection is built, so the copy does not hold the same NumberCollection
			// object as this element.
			copy.m_zValues = new NumberCollection(m_zValues.GetNumbers());
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			ZOrderElement el = (ZOrderElement)variable;
			ZValues = new NumberCollection(el.m_zValues.GetNumbers());
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// ZValues, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_zValues.Count);
			foreach (float number in m_zValues)
				w.Write(number);
		}

		public void Read(object sender, BinaryReader r)
		{
			// A fresh list is started, so reading never adds to numbers already held.
			m_zValues = new NumberCollection();
			int zvaluesCount = r.ReadInt32();
			for (int i = 0; i < zvaluesCount; i++)
				m_zValues.AddNumber(r.ReadSingle());
		}
	}
}
