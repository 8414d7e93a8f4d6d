namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for MBStringLength.
	/// </summary>
	public class MBStringLength
	{
		public MBStringLength()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x31, 8);
		}
	}
}
