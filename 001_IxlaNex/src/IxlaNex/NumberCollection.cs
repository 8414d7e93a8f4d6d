/*
 * Stores floats boxed in an ArrayList and exposes them through ICollection for enumeration and
 * copying. The indexer and GetNumbers cast each item back to float, so everything added must be a
 * boxed float. A point is stored as two consecutive entries, X then Y.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace IxlaNex
{
    public class NumberCollection : ICollection
    {
        ArrayList m_numbers = new ArrayList();

        public NumberCollection()
        {}

        /// <summary>
        /// A null array throws when the foreach starts.
        /// </summary>
        public NumberCollection(float[] ps)
        {
            foreach(float floatVal in ps)
            {
                float f = (float)floatVal;
                m_numbers.Add(f);
            }
        }

        public void AddNumber(float p)
        {
            m_numbers.Add(p);
        }

        public void RemoveNumberAt(int i)
        {
            m_numbers.RemoveAt(i);
        }

        public void AddRange(float[] ps)
        {
            // Each element of the array is added as a separate boxed float.
            m_numbers.AddRange(ps);
        }

        /// <summary>
        /// This stores the X and Y of the PointF as two floats, so the indexer and GetNumbers
        /// can read them.
        /// </summary>
        public void InsertVariable(int index, PointF p)
        {
            // Inserting (3, 4) at index 2 puts 3 at index 2 and 4 at index 3, and later items
            // shift up by two.
            m_numbers.InsertRange(index, new float[] { p.X, p.Y });
        }

        public float this[int index]
        {
            get { return (float)m_numbers[index]; }
            set { m_numbers[index] = value; }
        }

        /// <summary>
        /// Values are copied out in order; an empty collection gives an empty array.
        /// </summary>
        public float[] GetNumbers()
        {
            float[] res = new float[m_numbers.Count];
            for(int i = 0; i <= res.Length - 1; i++)
                res[i] = (float)m_numbers[i];
            return res;
        }

        public void CopyTo(System.Array array, int index) {
            m_numbers.CopyTo(array, index);
        }

        /// <summary>
        /// Browsable(false) hides these ICollection members from property grids.
        /// </summary>
        [System.ComponentModel.Browsable(false)] 
        public int Count {
            get {
                return m_numbers.Count;
            }
        }
    
        [System.ComponentModel.Browsable(false)] 
        public bool IsSynchronized {
            get {
                return m_numbers.IsSynchronized;
            }
        }
    
        [System.ComponentModel.Browsable(false)] 
        public object SyncRoot {
            get {
                return m_numbers.SyncRoot;
            }
        }

        public IEnumerator GetEnumerator() {
            return m_numbers.GetEnumerator();
        }
    }
}
