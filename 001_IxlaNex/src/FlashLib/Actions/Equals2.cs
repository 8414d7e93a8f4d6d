namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Equals2.
	/// </summary>
	public class Equals2
	{
		public Equals2()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x49, 8);
		}
	}
}
