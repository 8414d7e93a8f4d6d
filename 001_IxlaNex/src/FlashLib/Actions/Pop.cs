namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Pop.
	/// </summary>
	public class Pop
	{
		public Pop()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x17,		8);
		}
	}
}
