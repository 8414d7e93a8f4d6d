using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

namespace IxlaNex
{
    /// <summary>
    /// Contains a collection of points.
    /// </summary>
    public class PointCollection : ICollection
    {
        /// <summary>
        /// Points are stored boxed as PointF in an untyped ArrayList; every read casts back, so
        /// only PointF values may be added.
        /// </summary>
        private ArrayList m_points = new ArrayList();
        /// <summary>
        /// Creates and return a shallow copy of this instance.
        /// </summary>
        public PointCollection Copy()
        {
            // GetPoints builds a fresh array, so the copy owns its own list; PointF is a value
            // type, so editing one collection never changes the other.
            return new PointCollection(GetPoints());
        }
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public PointCollection()
        {
        }
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="ps">Contains the points.</param>
        public PointCollection(PointF[] ps) 
        {
            // A null array throws here, as ArrayList.AddRange rejects null.
            m_points.AddRange(ps);
        }
        /// <summary>
        /// Adds a point to this instance.
        /// </summary>
        /// <param name="p">The point to add</param>
        public void AddPoint(PointF p)
        {
            m_points.Add(p);
            // Every mutator sets m_boundsChanged so cached bounds in m_lastBounds are known to be
            // stale; any new mutator must do the same.
            m_boundsChanged = true;
        }
        /// <summary>
        /// Adds a range of points to this instance.
        /// </summary>
        /// <param name="ps">The points to add.</param>
        public void AddRange(PointF[] ps)
        {
            m_points.AddRange(ps);
            m_boundsChanged = true;
        }
        /// <summary>
        /// Clears this collection.
        /// </summary>
        public void Clear()
        {
            m_points.Clear();
            m_boundsChanged = true;
        }
        private RectangleF m_lastBounds;
        /// <summary>
        /// Removes / deletes the point located at index i.
        /// </summary>
        /// <param name="i">The point to delete (0 based)</param>

        public void RemovePointAt(int i)
        {
            // Throws ArgumentOutOfRangeException when i is negative or not below Count.
            m_points.RemoveAt(i);
            m_boundsChanged = true;
        }
        /// <summary>
        /// Inserts a point at index.
        /// </summary>
        /// <param name="index">The index where the point is inserted.</param>
        /// <param name="p">The point to insert.</param>
        public void InsertPoint(int index, PointF p)
        {
            // Index may equal Count, which appends at the end.
            m_points.Insert(index, p);
            m_boundsChanged = true;
        }
        /// <summary>
        /// Gets or sets the single point at a given location.
        /// </summary>
        public PointF this[int index]
        {
            set
            {
                // Writing an element in place does not raise any change event; only the bounds
                // flag is set.
                m_points[index] = value;
                m_boundsChanged = true;
            }
            get { return (PointF)m_points[index]; }
        }
        /// <summary>
        /// Returns all points.
        /// </summary>
        /// <returns>All points.</returns>
        public PointF[] GetPoints()
        {
            // ToArray(typeof(PointF)) throws InvalidCastException if a non-PointF value ever got
            // into the list.
            return (PointF[])m_points.ToArray(typeof(PointF));
        }
        /// <summary>
        /// Compares this instance's points with another one.
        /// </summary>
        /// <param name="points">Collection of points to compare with this instance.</param>
        /// <returns>Returns true if both collection of points are identical. Otherwise returns false.</returns>
        public bool IsEqual(PointCollection points)
        {
            // Both sides are copied to arrays first, so passing this same instance compares equal
            // without any aliasing issue.
            PointF[] p1 = GetPoints();
            PointF[] p2 = points.GetPoints();

            // Collections of different length are never equal, even if one is a prefix of the
            // other.
            if (p1.Length != p2.Length)
                return false;

            for (int i = 0, count = p1.Length; i < count; i++)
            {
                // Exact float comparison, no tolerance: 1.0f and 1.0000001f differ, and a NaN
                // coordinate never equals itself.
                if (p1[i].X != p2[i].X || p1[i].Y != p2[i].Y)
                    return false;
            }

            return true;
        }

        #region ICollection Support
        /// <summary>
        /// Copies all elements to the target array.
        /// </summary> 
        /// <param name="array">The target array.</param>
        /// <param name="index">The index of the target array.</param>
        public void CopyTo(Array array, int index)
        {
            // Copies boxed PointF values; the target array must be PointF[] or object[] with room
            // from index onward.
            m_points.CopyTo(array, index);
        }
        /// <summary>
        /// Returns the total number of points.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get { return m_points.Count; }
        }
        /// <summary>
        /// Returns whether access to this instance is synchronized.
        /// </summary>
        [Browsable(false)]
        public bool IsSynchronized
        {
            get { return m_points.IsSynchronized; }
        }
        /// <summary>
        /// Returns an object that can be used to synchronize access to this instance.
        /// </summary>
        [Browsable(false)]
        public object SyncRoot
        {
            get { return m_points.SyncRoot; }
        }
        /// <summary>
        /// Returns an object that can be used to enumerate this instance.
        /// </summary>
        /// <returns>An object that enumerates this instance.</returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerating while the collection is changed throws InvalidOperationException, as
            // with any ArrayList.
            return m_points.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Starts true so bounds are computed on first use of an empty or newly built collection.
        /// </summary>
        private bool m_boundsChanged = true;
    }
}
