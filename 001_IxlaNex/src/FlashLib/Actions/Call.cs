/*
 * Writes a one-byte action code and then a 16-bit length of 0, so the record carries no payload
 * bytes.
 */
namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Call.
	/// </summary>
	public class Call
	{
		private string m_label;


		public Call(string label)
		{
			m_label = label;
		}

		public Call(int frame)
		{
			m_label = frame.ToString();
		}

		public void Write(Swf swf)
		{
			swf.Write(0x9E, 8);
			swf.WriteUInt16(0);
		}
	}
}
