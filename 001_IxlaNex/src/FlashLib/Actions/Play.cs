namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Play.
	/// </summary>
	public class Play
	{
		public Play()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x06,		8);
		}
	}
}
