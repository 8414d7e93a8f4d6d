/*
 * Keeps a bounded set of recently chosen colors: a Hashtable answers membership tests while a
 * Queue keeps insertion order, so the eleventh distinct color evicts the oldest. Re-adding a
 * present color does not refresh its place.
 */
using System;
using System.Drawing;
using System.Collections;
using SvenLib;

public class LastUsedColors {

    public void CopyFrom(LastUsedColors oldLastUsed) {
        m_lastUsedColors.Clear();
        m_lastUsedQueue.Clear();
        // Hashtable enumeration order is not insertion order, so the copy's eviction order can
        // differ from the source's.
        foreach ( DictionaryEntry entry in oldLastUsed.m_lastUsedColors ) 
            AddColor((Color)entry.Value);
    }

    public void AddColor(Color c) {
        if ( !m_lastUsedColors.Contains(c) ) {
            m_lastUsedQueue.Enqueue(c);
            m_lastUsedColors.Add(c, c);
            if ( m_lastUsedQueue.Count > m_maxColor ) {
                Color remove = (Color)m_lastUsedQueue.Dequeue();
                m_lastUsedColors.Remove(remove);
            }
        }
    }

    public bool IsLastUsed(Color c) {
        return m_lastUsedColors.Contains(c);
    }



    private Hashtable /*of Color*/ m_lastUsedColors = new Hashtable();
    private Queue m_lastUsedQueue = new Queue();
    private int m_maxColor = 10;
}
