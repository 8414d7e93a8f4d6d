namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for BitOr.
	/// </summary>
	public class BitOr
	{
		public BitOr()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x61, 8);
		}
	}
}
