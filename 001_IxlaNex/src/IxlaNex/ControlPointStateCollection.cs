using System.Collections;
using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// The positions of a figure's control points at one key, by point name, in the order they
	/// were added.
	/// </summary>
	public class ControlPointStateCollection : IVariable
	{
		private ArrayList m_names = new ArrayList();
		private Hashtable m_positions = new Hashtable();
		private string m_name;

		public ControlPointStateCollection()
		{
		}

		/// <summary>
		/// Takes the current positions of the points of the collection.
		/// </summary>
		public ControlPointStateCollection(ControlPointCollection controlPoints)
		{
			foreach (PointElement point in controlPoints.GetPoints())
				Add(point.Name, point.Pos);
		}

		/// <summary>
		/// A name already held gets the new position.
		/// </summary>
		public void Add(string name, PointF position)
		{
			if (!m_positions.Contains(name))
				m_names.Add(name);
			m_positions[name] = position;
		}

		public void Remove(string name)
		{
			m_names.Remove(name);
			m_positions.Remove(name);
		}

		public bool Contains(string name)
		{
			return m_positions.Contains(name);
		}

		public int Count
		{
			get { return m_names.Count; }
		}

		public string Key(int index)
		{
			return (string)m_names[index];
		}

		public PointF Item(string name)
		{
			return (PointF)m_positions[name];
		}

		public string[] Keys()
		{
			string[] names = new string[m_names.Count];
			m_names.CopyTo(names, 0);
			return names;
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			ControlPointStateCollection copy = new ControlPointStateCollection();
			copy.CopyFrom(this);
			return copy;
		}

		/// <summary>
		/// Replaces every position with those of the other collection.
		/// </summary>
		public void CopyFrom(IVariable variable)
		{
			ControlPointStateCollection other = (ControlPointStateCollection)variable;
			m_name = other.m_name;
			m_names = new ArrayList(other.m_names);
			m_positions = new Hashtable(other.m_positions);
		}
	}
}
