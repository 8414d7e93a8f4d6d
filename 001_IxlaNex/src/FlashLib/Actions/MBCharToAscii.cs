namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for MBCharToAscii.
	/// </summary>
	public class MBCharToAscii
	{
		public MBCharToAscii()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x36, 8);
		}
	}
}
