namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GotoLabel.
	/// </summary>
	public class GotoLabel
	{
		private string m_label;

		public GotoLabel(string label)
		{
			m_label = label;
		}

		public void Write(Swf swf)
		{
			swf.Write(0x8C, 8);
			
			// write the length field
			byte[] labelBytes = System.Text.Encoding.UTF8.GetBytes(m_label);
			// The length counts the UTF-8 bytes plus the terminating zero, so "ab" gives 3.
			swf.WriteUInt16(labelBytes.Length + 1);

			// write out the string
			swf.Write(labelBytes);
			// This zero byte terminates the label and is counted in the length above.
			swf.Write(0,		8);
		}
	}
}
