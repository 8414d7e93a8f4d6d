namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for PreviousFrame.
	/// </summary>
	public class PreviousFrame
	{
		public PreviousFrame()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x05,		8);
		}
	}
}
