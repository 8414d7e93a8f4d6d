/*
 * Writes a branch record: action code, a length of 2, then the byte offset as a signed 16-bit
 * value.
 */
namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for If.
	/// </summary>
	public class If
	{
		private int m_offsetBytes;


		public If(int offsetBytes)
		{
			m_offsetBytes = offsetBytes;
		}

		public void Write(Swf swf)
		{
			swf.Write(0x9D,		8);
			swf.WriteUInt16(2);
			swf.WriteInt16((short) m_offsetBytes);
		}
	}
}
