namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GotoFrame.
	/// </summary>
	public class GotoFrame
	{
		private int m_frame;

		public GotoFrame(int frame)
		{
			m_frame = frame;
		}

		public void Write(Swf swf)
		{
			swf.Write(0x81,		8);
			// The length is 2 because it covers the single 16-bit frame number.
			swf.WriteUInt16(2);

			swf.WriteUInt16(m_frame);
		}
	}
}
