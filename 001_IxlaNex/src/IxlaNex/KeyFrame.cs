using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// One key of a frame manager: its frame, the colour and text the time line shows, and the
	/// value (Tag) the manager keeps for that frame.
	/// </summary>
	public class KeyFrame
	{
		private int m_time;
		private Color m_color;
		private string m_text;
		private object m_tag;

		public KeyFrame(int time, Color color, string text, object tag)
		{
			m_time = time;
			m_color = color;
			m_text = text;
			m_tag = tag;
		}

		public int Time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public object Tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}
	}
}
