using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Draws the children of its revolve draw operation Items times around the origin, each copy
	/// turned a further 360 / Items degrees; Direction 1 turns clockwise, any other value the other
	/// way.
	/// </summary>
	public class RevolveElement : IStreamSave, IVariable, IOptimizable
	{
		private int m_items = 6;
		private int m_direction = 1;
		private string m_name;

		public int Items
		{
			get { return m_items; }
			set
			{
				if (m_items != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Items"));
				m_items = value;
			}
		}

		public int Direction
		{
			get { return m_direction; }
			set
			{
				if (m_direction != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Direction"));
				m_direction = value;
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
			RevolveElement copy = new RevolveElement();
			copy.m_items = m_items;
			copy.m_direction = m_direction;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			RevolveElement el = (RevolveElement)variable;
			Items = el.m_items;
			Direction = el.m_direction;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Items, Direction, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_items);
			w.Write(m_direction);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_items = r.ReadInt32();
			m_direction = r.ReadInt32();
		}
	}
}
