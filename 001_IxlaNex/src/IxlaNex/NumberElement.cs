/*
 * A single named float. Save and Read each handle one float, and Read sets the field without
 * raising PropertyChanged.
 */
using System.ComponentModel;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named number of a figure, set by hand or by an expression.
	/// </summary>
	public class NumberElement : IStreamSave, IVariable, IOptimizable
	{
		private float m_value = 0;
		private string m_name;

		public float Value
		{
			get { return m_value; }
			set
			{
				// Raised only on a real change, before the new value is stored.
				if (m_value != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Value"));
				m_value = value;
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
			NumberElement copy = new NumberElement();
			copy.m_value = m_value;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// Only the value is taken, through the setter so the change is reported; the name
			// stays as it is.
			Value = ((NumberElement)variable).m_value;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_value);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_value = r.ReadSingle();
		}
	}
}
