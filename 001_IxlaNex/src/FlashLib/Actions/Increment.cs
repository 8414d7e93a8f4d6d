namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Increment.
	/// </summary>
	public class Increment
	{
		public Increment()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x50, 8);
		}
	}
}
