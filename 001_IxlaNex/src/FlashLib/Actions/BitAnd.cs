namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for BitAnd.
	/// </summary>
	public class BitAnd
	{
		public BitAnd()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x60, 8);
		}
	}
}
