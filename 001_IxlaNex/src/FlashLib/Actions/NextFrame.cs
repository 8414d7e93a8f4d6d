namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for NextFrame.
	/// </summary>
	public class NextFrame
	{
		public NextFrame()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x04, 8);
		}
	}
}
