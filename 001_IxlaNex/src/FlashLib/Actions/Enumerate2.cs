namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Enumerate2.
	/// </summary>
	public class Enumerate2
	{
		public Enumerate2()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x55, 8);
		}
	}
}
