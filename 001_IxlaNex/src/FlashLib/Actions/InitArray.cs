namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for InitArray.
	/// </summary>
	public class InitArray
	{
		public InitArray()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x42, 8);
		}
	}
}
