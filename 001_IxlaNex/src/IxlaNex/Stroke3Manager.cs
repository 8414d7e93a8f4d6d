/*
 * Keeps the last three pen positions with their pressures in ring buffers and hands them out
 * oldest first, with an extrapolated guide value, for stroke drawing. MoveTo writes the next slot
 * and advances a wrapping index. The Get methods work out the oldest slot from that index and the
 * saturating count.
 */
using System.Drawing;
using TabletLib;

namespace IxlaNex
{
    public class Stroke3Manager
    {
        /// <summary>
        /// Both arrays share m_posIndex and m_posCount, so slot i of one belongs with slot i of the
        /// other.
        /// </summary>
        private PointF[] m_positions = new PointF[3];
        private float[] m_pressure = new float[3];
        private int m_posIndex;
        private int m_posCount;
        private InfinityCanvas m_infinityCanvas;
        private TabletManager m_tabletManager;
        private bool m_useTab;
        private float m_penSize;

        public void MoveTo(float x, float y)
        {
            m_positions[m_posIndex] = new PointF((float)x, (float)y);
            float pressure
                = 1;
            // Without a tablet every point gets pressure 1.
            if (m_tabletManager != null)
                pressure = m_tabletManager.Pressure;

            m_pressure[m_posIndex] = pressure;
            m_posIndex = (m_posIndex + 1) % m_positions.Length;

            // The count climbs 1, 2, 3 and stays at 3 while the index cycles 0, 1, 2, 0.
            m_posCount = m_posCount >= m_positions.Length ? m_positions.Length : m_posCount + 1;
        }

        /// <summary>
        /// Returns the points oldest first plus a guide point that extrapolates P2 by the P1 to P2
        /// step. For example, P1=(0,0) and P2=(1,2) give Guide=(2,4). With a count of 1 all points
        /// equal P0. With a count of 2, P2 equals P1. With a count
        /// of 0 the result is the default points.
        /// </summary>
        public PointF[] GetLazyCatmullPoints()
        {
            int len = m_positions.Length;
            // Example: after four MoveTo calls the index is 1 and the count 3, so start is (1 - 3
            // + 3) % 3 = 1, the slot holding the second point; adding len keeps the operand
            // non-negative.
            int startPoint = (m_posIndex - m_posCount + len) % len;

            PointF P0 = m_positions[startPoint];
            PointF P1 = m_posCount == 1 ? P0 : m_positions[(startPoint + 1) % len];
            PointF P2 = m_posCount <= 2 ? P1 : m_positions[(startPoint + 2) % len];

            PointF Guide = new PointF(2 * P2.X - P1.X, 2 * P2.Y - P1.Y);

            return new PointF[] { P0, P1, P2, Guide };
        }

        /// <summary>
        /// Picks pressures the same way as GetLazyCatmullPoints; for example, P1 = 0.4 and P2 = 0.6
        /// give a guide of 0.8.
        /// </summary>
        public float[] GetLazyCatmullPressure()
        {
            int len = m_positions.Length;
            int startPoint = (m_posIndex - m_posCount + len) % len;

            float P0 = m_pressure[startPoint];
            float P1 = m_posCount == 1 ? P0 : m_pressure[(startPoint + 1) % len];
            float P2 = m_posCount <= 2 ? P1 : m_pressure[(startPoint + 2) % len];

            float Guide = 2 * P2 - P1;

            return new float[] { P0, P1, P2, Guide };
        }

        public int PosCount
        {
            get { return m_posCount; }
        }

        public InfinityCanvas Canvas
        {
            set { m_infinityCanvas = value; }
            get { return m_infinityCanvas; }
        }

        public bool UseTab
        {
            set { m_useTab = value; }
            get { return m_useTab; }
        }

        public float PenSize
        {
            set { m_penSize = value; }
            get { return m_penSize; }
        }

        public TabletManager TabletManager
        {
            set { m_tabletManager = value; }
            get { return m_tabletManager; }
        }
    }
}
