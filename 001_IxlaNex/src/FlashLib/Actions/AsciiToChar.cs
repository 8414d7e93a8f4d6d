namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for AsciiToChar.
	/// </summary>
	public class AsciiToChar
	{
		public AsciiToChar()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x33, 8);
		}
	}
}
