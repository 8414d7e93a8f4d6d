/*
 * Holds one named point value at a given time together with a path string; the constructor sets
 * all four, and they stay writable afterwards.
 */
using System.Drawing;

namespace IxlaNex
{
	public class ControlPointValue
	{
		private int m_time;
		private PointF m_value;
		private string m_name;
		private string m_path;

		public int Time{ get{ return m_time; } set{ m_time = value; } }
		public PointF Value{ get{ return m_value; } set{ m_value = value; } }
		public string Name{ get{ return m_name; } set{ m_name = value; } }
		public string Path{ get{ return m_path; } set{ m_path = value; } }

		public ControlPointValue( int time, string name, PointF value, string path )
		{
			m_time = time;
			m_name = name;
			m_value = value;
			m_path = path;
		}
	}
}
