namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for MBStringExtract.
	/// </summary>
	public class MBStringExtract
	{
		public MBStringExtract()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x35, 8);
		}
	}
}
