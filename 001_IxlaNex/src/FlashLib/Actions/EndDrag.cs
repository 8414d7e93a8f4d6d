namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for EndDrag.
	/// </summary>
	public class EndDrag
	{
		public EndDrag()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x28, 8);
		}
	}
}
