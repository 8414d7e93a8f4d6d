namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for CharToAscii.
	/// </summary>
	public class CharToAscii
	{
		public CharToAscii()
		{
		}

		public void Write(Swf swf) {
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x32, 8);
		}
	}
}
