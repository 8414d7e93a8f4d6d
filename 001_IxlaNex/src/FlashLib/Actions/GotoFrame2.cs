/*
 * Writes a goto record whose length is 1 without a scene bias and 3 with one, since a bias adds a
 * 16-bit value after the flag byte.
 */
namespace FlashLib.Actions
{
	public class GotoFrame2
	{
		private int m_sceneBias;
		private bool m_stop;

		/// <summary>
		/// The bias stays 0 here, so no bias field is written.
		/// </summary>
		public GotoFrame2(bool stop)
		{
			m_stop = stop;
		}

		public GotoFrame2(int sceneBias, bool stop)
		{
			m_sceneBias = sceneBias;
			m_stop = stop;
		}

		public void Write(Swf swf)
		{
			swf.Write(0x9F,		8);
			swf.WriteUInt16(m_sceneBias == 0 ? 1 : 3);

			// reserved bits
			swf.Write(0,		6);

			// has scene bias?
			if (m_sceneBias == 0) {
				swf.Write(0,	1);
			} else {
				swf.Write(1,	1);
			}

			// stop?
			if (m_stop) {
				// A true stop writes a 0 bit, and false writes 1.
				swf.Write(0,	1);
			} else {
				swf.Write(1,	1);
			}

			if (m_sceneBias != 0) {
				swf.WriteUInt16(m_sceneBias);
			}
		}
	}
}
