/*
 * Holds the one value a switch needs, the index of the child to show, and raises PropertyChanged
 * before ShowIndex takes a new value. Copy keeps Name, while CopyFrom takes only ShowIndex. Save
 * and Read carry just that integer.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Picks which child of its switch draw operation is drawn: ShowIndex counts the children,
	/// wrapping around.
	/// </summary>
	public class SwitchElement : IStreamSave, IVariable, IOptimizable
	{
		private int m_showIndex = 0;
		private string m_name;

		public int ShowIndex
		{
			get { return m_showIndex; }
			set
			{
				// There is no range check: any int, negative or past the child count, is stored as
				// given.
				if (m_showIndex != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ShowIndex"));
				m_showIndex = value;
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
			SwitchElement copy = new SwitchElement();
			copy.m_showIndex = m_showIndex;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			SwitchElement el = (SwitchElement)variable;
			ShowIndex = el.m_showIndex;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// ShowIndex, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_showIndex);
		}

		public void Read(object sender, BinaryReader r)
		{
			// Reads exactly the four bytes Save writes; Name is not stored.
			m_showIndex = r.ReadInt32();
		}
	}
}
