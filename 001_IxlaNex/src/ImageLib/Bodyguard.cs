/*
 * Holds one IDisposable item and, when built as a disposer, disposes any item that is replaced or
 * cleared. A static reference count per item, shared by every Bodyguard of the same T, delays that
 * disposal until no other Bodyguard holds the item.
 */
using System;
using System.Collections;

namespace ImageLib {
	public class Bodyguard<T>
	where T : IDisposable {
		private T m_item;
		private bool m_disposer;
		public Bodyguard(bool disposer) {
			m_disposer = disposer;
		}
		public T Item {
			get {
				return m_item;
			}
			set {
				// Assigning the same item again returns early, so its count is not changed.
				if (m_item != null) {
					if (m_item.Equals(value))
						return;
					Unprotect(m_item);
					if (m_disposer)
						Dispose(m_item);
					m_item = default(T);
				}
				m_item = value;
				if (m_item != null)
					Protect(m_item);
			}
		}
		static Hashtable m_hash = new Hashtable();
		static Hashtable m_disposing = new Hashtable();

		private static void Dispose(T item) {
			if (!m_hash.Contains(item)) {
				item.Dispose();
			} else
				m_disposing[item] = true;
		}
		private static void Protect(T item) {
			if (!m_hash.Contains(item)) {
				m_hash[item] = 1;
			} else {
				m_hash[item] = (int) m_hash[item] + 1;
			}
		}
		private static void Unprotect(T item) {
			int count = ((int) m_hash[item]) - 1;
			if (count == 0) {
				if (m_disposing.Contains(item)) {
					item.Dispose();
					m_disposing.Remove(item);
				}
				m_hash.Remove(item);
			} else
				m_hash[item] = count;
		}
	}
}
