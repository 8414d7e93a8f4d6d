namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Delete2.
	/// </summary>
	public class Delete2
	{
		public Delete2()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x3B, 8);
		}
	}
}
