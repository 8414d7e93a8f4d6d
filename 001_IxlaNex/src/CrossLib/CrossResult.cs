/*
 * Records three separate sets of polygons, each keyed by the PointCollection object, with an add
 * and a membership test for each set. The Add methods check Contains first because Hashtable.Add
 * throws on a duplicate key, so adding the same polygon twice is harmless.
 */
using System.Collections;
using IxlaNex;

namespace CrossLib
{
	/// <summary>
	/// Summary description for CrossResult.
	/// </summary>
	public class CrossResult
	{
		public void AddContact(PointCollection polygon)
		{
			if(!m_contacts.Contains(polygon))
				m_contacts.Add(polygon, true);
		}
		public bool HasContact(PointCollection polygon)
		{
			return m_contacts.Contains(polygon);
		}

		public void AddFinished(PointCollection polygon)
		{
			if(!m_finished.Contains(polygon))
				m_finished.Add(polygon, true);
		}

		public bool IsFinished(PointCollection polygon)
		{
			return m_finished.Contains(polygon);
		}

		public void AddEdgeEqual(PointCollection polygon)
		{
			if(!m_edgeEquals.Contains(polygon))
				m_edgeEquals.Add(polygon, true);
		}
		public bool IsEdgeEqual(PointCollection polygon)
		{
			return m_edgeEquals.Contains(polygon);
		}

		public CrossResult()
		{
		}

		System.Collections.Hashtable m_finished=new Hashtable();
		System.Collections.Hashtable m_contacts=new Hashtable();
		System.Collections.Hashtable m_edgeEquals=new Hashtable();
	}
}
