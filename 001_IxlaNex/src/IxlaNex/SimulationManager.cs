/*
 * Holds simulation elements in insertion order and runs one step over them. ComputeOnce calls
 * Compute on every element twice, first front to back and then back to front, and returns the
 * summed result of the second pass.
 */
namespace IxlaNex
{
	using System;
	using System.Collections;
	
	public class SimulationManager
	{
		// Add element
		public void Add(ISimulateElement element)
		{
			m_elements.Add(element);
		}

		// Remove element
		public void Remove(ISimulateElement element)
		{
			m_elements.Remove(element);
		}
		
		// Delete all
		public void Clear()
		{
			m_elements.Clear();
		}

		// Get bone elements
		public BoneElement [] GetBones()
		{
			ArrayList arList = new ArrayList();
			foreach(ISimulateElement e in m_elements)
			{
				// Only BoneElement instances are kept, in their insertion order.
				if (e is BoneElement) {arList.Add(e);}
			}
			BoneElement [] rs = new BoneElement[arList.Count];
			arList.CopyTo(rs, 0);

			return rs;
		}

		public int Count
		{
			get {return m_elements.Count;}
		}
		// Simulate for once
		public float ComputeOnce()
		{
			float fDifferance = 0f;
			int nCount = m_elements.Count;
			// First, setup the target location
			for(int i=0; i<nCount; i++) 
			{
				((ISimulateElement)m_elements[i]).Compute();
			}

			// Second, compute nearest locations
			for (int ii=nCount-1; ii>=0; ii--)
			{
				// The first pass's return values are discarded; for example, second-pass results
				// of 0.5, 0.2 and 0.1 give 0.8.
				fDifferance += ((ISimulateElement)m_elements[ii]).Compute();
			}
			
			return fDifferance;
		}

		////////////////////////// private members //////////////////////////
		
		private ArrayList m_elements = new ArrayList();
	}
}
