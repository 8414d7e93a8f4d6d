/*
 * Keeps an ordered list of Reference links, each naming a source element and property and a target
 * element and property, and copies values along them. ComputeAll and ComputeBrush read each source
 * property and write the result into the target property by name through reflection. Lookups and
 * removals match elements by object identity, never by Equals. Through ICollection, count, copy
 * and enumeration go straight to the inner ArrayList.
 */
namespace IxlaNex
{
	using System;
	using System.Collections;
	using System.Reflection;

	public class ReferenceManager: ICollection
	{
		// Add a reference
		public void AddReference(Reference reference)
		{
			m_references.Add(reference);
		}

		// Delete a reference
		public void RemoveReference(Reference reference)
		{
			m_references.Remove(reference);
		}

		// Get all references as an array
		public Reference[] GetReferences()
		{
			// The array is sized to the current count, so an empty manager gives a zero-length
			// array, and it is a new array, so changing it leaves the list untouched.
			Reference[] rs = new Reference[m_references.Count];
			m_references.CopyTo(rs, 0);

			return rs;
		}

		// Delete all references
		public void Clear()
		{
			m_references.Clear();
		}

		// RemoveVariableReferences
		public void RemoveVariableReferences(object element)
		{
			// [!!!Important!!!] I must delete from bottom of the list !!!

			int nCount = m_references.Count;
			// RemoveAt shifts every later item down one slot; walking from the end means those
			// shifted items were already checked, so none is skipped.
			for (int i=nCount-1; i>=0; i--)
			{
				Reference r = (Reference)m_references[i];
				if (object.ReferenceEquals(r.ToElement, element) ||
					object.ReferenceEquals(r.FromElement, element))
				{
					m_references.RemoveAt(i);
				}
			}
		}

		// Get the only reference where both elements are equal with arguments
		public Reference GetReference(object toElement, string toProp)
		{
			// Only the target side is matched and the first hit in insertion order wins; the
			// source side is ignored.
			foreach(Reference r in m_references)
			{
				if (object.ReferenceEquals(r.ToElement, toElement) && r.ToProp == toProp)
				{
					return r;
				}
			}

			return null;
		}

		
		
		// Compute all reference relations
		public void ComputeAll()
		{
			foreach(Reference r in m_references)
			{
				// An exception from reflection ends the loop, leaving the references before it
				// already applied.
				object o = r.FromElement.GetType().InvokeMember(
					r.FromProp, BindingFlags.GetProperty, null, r.FromElement, new object [] {} );
				r.ToElement.GetType().InvokeMember(r.ToProp, 
					BindingFlags.SetProperty, null, r.ToElement, new object [] {o});
			}
		}

		// Compute brush reference relations only
		public void ComputeBrush()
		{
			foreach (Reference r in m_references)
			{
				object o = r.FromElement.GetType().InvokeMember(
					r.FromProp, BindingFlags.GetProperty, null, r.FromElement, new object [] {} );
				// The getter still runs for every reference, but only QuarinoBrush values are
				// written; a null value fails the type test and is skipped.
				if (o is QuarinoBrush)
				{
					r.ToElement.GetType().InvokeMember(r.ToProp, 
						BindingFlags.SetProperty, null, r.ToElement, new object [] {o});
				}
			}
		}

		// Get to references with
		public Reference [] GetToReferences(object toElement)
		{
			ArrayList arList = new ArrayList();
			foreach (Reference r in m_references)
			{
				if (object.ReferenceEquals(r.ToElement, toElement))
				{
					arList.Add(r);
				}
			}
			Reference [] rs = new Reference[arList.Count];
			arList.CopyTo(rs, 0);

			return rs;
		}

		// Get all references from or to the element
		public Reference [] GetAllReferences(object element)
		{
			ArrayList arList = new ArrayList();
			foreach (Reference r in m_references)
			{
				// Casting both sides to object makes == a reference comparison, the same test as
				// ReferenceEquals in the other lookups.
				if ((object)r.ToElement == element || (object)r.FromElement == element)
				{
					arList.Add(r);
				}
			}
			Reference [] rs = new Reference[arList.Count];
			arList.CopyTo(rs, 0);

			return rs;
		}

		//////////////////// ICollection members ///////////////////////////////////////

		public void CopyTo(Array array, int index)
		{
			m_references.CopyTo(array, index);
		}

		public int Count
		{
			get { return m_references.Count; }
		}

		public bool IsSynchronized
		{
			get { return m_references.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return m_references.SyncRoot; }
		}

		public IEnumerator GetEnumerator()
		{
			// Adding or removing references while this enumerator is in use makes it throw on its
			// next step.
			return m_references.GetEnumerator();
		}

		////////////////////// private members ///////////////////////////////////////////

		private ArrayList m_references = new ArrayList();		
	}
}
