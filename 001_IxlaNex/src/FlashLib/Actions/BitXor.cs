namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for BitXor.
	/// </summary>
	public class BitXor
	{
		public BitXor()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x62, 8);
		}
	}
}
