namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Decrement.
	/// </summary>
	public class Decrement
	{
		public Decrement()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x51, 8);
		}
	}
}
