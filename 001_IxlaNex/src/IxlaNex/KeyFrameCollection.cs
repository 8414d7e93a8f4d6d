using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// The key frames of one frame manager, kept in time order. The indexer and KeyFrameAt find a
	/// key by its exact frame; ByIndex goes by position.
	/// </summary>
	public class KeyFrameCollection : IEnumerable
	{
		private ArrayList m_keys = new ArrayList();

		/// <summary>
		/// Inserts after any key with the same or an earlier time.
		/// </summary>
		public void AddKeyFrame(KeyFrame key)
		{
			int index = m_keys.Count;
			while (index > 0 && ((KeyFrame)m_keys[index - 1]).Time > key.Time)
				index--;
			m_keys.Insert(index, key);
		}

		public void RemoveKeyFrame(KeyFrame key)
		{
			m_keys.Remove(key);
		}

		public void Clear()
		{
			m_keys.Clear();
		}

		/// <summary>
		/// Restores the time order after key times were changed in place. The sort is stable, so
		/// keys on the same frame keep their order.
		/// </summary>
		public void Sort()
		{
			KeyFrame[] keys = GetKeyFrames();
			m_keys.Clear();
			foreach (KeyFrame key in keys)
				AddKeyFrame(key);
		}

		public int Count
		{
			get { return m_keys.Count; }
		}

		/// <summary>
		/// The key exactly at the frame, or null.
		/// </summary>
		public KeyFrame this[int time]
		{
			get { return KeyFrameAt(time); }
		}

		public KeyFrame KeyFrameAt(int time)
		{
			foreach (KeyFrame key in m_keys)
			{
				if (key.Time == time)
					return key;
			}
			return null;
		}

		public KeyFrame ByIndex(int index)
		{
			return (KeyFrame)m_keys[index];
		}

		public int IndexOf(KeyFrame key)
		{
			return m_keys.IndexOf(key);
		}

		/// <summary>
		/// The last key before the frame, or null.
		/// </summary>
		public KeyFrame PrevFrameAt(int time)
		{
			KeyFrame prev = null;
			foreach (KeyFrame key in m_keys)
			{
				if (key.Time < time && (prev == null || key.Time >= prev.Time))
					prev = key;
			}
			return prev;
		}

		/// <summary>
		/// The first key after the frame, or null.
		/// </summary>
		public KeyFrame NextFrameAt(int time)
		{
			KeyFrame next = null;
			foreach (KeyFrame key in m_keys)
			{
				if (key.Time > time && (next == null || key.Time < next.Time))
					next = key;
			}
			return next;
		}

		public KeyFrame LastKeyFrame()
		{
			return m_keys.Count == 0 ? null : (KeyFrame)m_keys[m_keys.Count - 1];
		}

		public KeyFrame[] GetKeyFrames()
		{
			KeyFrame[] keys = new KeyFrame[m_keys.Count];
			m_keys.CopyTo(keys, 0);
			return keys;
		}

		public void CopyTo(KeyFrame[] array, int index)
		{
			m_keys.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return m_keys.GetEnumerator();
		}
	}
}
