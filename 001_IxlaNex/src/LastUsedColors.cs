/*
 * Remembers up to ten distinct colors, using a hashtable for lookups and a queue for their order;
 * adding an eleventh color evicts the oldest.
 */
using System;
using System.Drawing;
using System.Collections;

public class LastUsedColors
{
	public void CopyFrom(LastUsedColors oldLastUsed)
	{
		m_lastUsedColors.Clear();

		m_lastUsedQueue.Clear();

		foreach(DictionaryEntry pair in oldLastUsed.m_lastUsedColors)
		{
			AddColor((Color)pair.Value);
		}
	}

	public void AddColor(Color c)
	{
		// A color that is already present keeps its place, so eviction follows the order colors
		// were first added, not their last use.
		if(!m_lastUsedColors.Contains(c))
		{
			m_lastUsedQueue.Enqueue(c);
			m_lastUsedColors.Add(c, c);

			if(m_lastUsedQueue.Count > m_maxColor)
			{
				Color col =(Color)m_lastUsedQueue.Dequeue();
				m_lastUsedColors.Remove(col);
			}
		}
	}
	public bool IsLastUsed(Color c)
	{
		return m_lastUsedColors.Contains(c);
	}

	private Hashtable m_lastUsedColors = new Hashtable();
	private Queue m_lastUsedQueue = new Queue();
	private int m_maxColor = 10;
}
