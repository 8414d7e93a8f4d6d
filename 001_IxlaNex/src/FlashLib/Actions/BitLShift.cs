namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for BitLShift.
	/// </summary>
	public class BitLShift
	{
		public BitLShift()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x63, 8);
		}
	}
}
