/*
 * Holds start, current and previous tick counts as longs and exposes them as seconds by dividing
 * by 1000, so Start 2000 and Current 3500 give a Time of 1.5.
 */
namespace IxlaNex
{
    public class QuarinoTimeServer : ITimeServer, ExpressionLib.IChangeTimeServer
    {
        public long Start { get { return m_start; } set { m_start = value; } }
        public long Current { get { return m_current; } set { m_current = value; } }
        public long Previous { get { return m_previous; } set { m_previous = value; } }

        public double Time { get { return (m_current - Start) / 1000f; } }
        public double DeltaTime { get { return (m_current - m_previous) / 1000f; } }

        long m_start, m_current, m_previous;
    }
}
