namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Or.
	/// </summary>
	public class Or
	{
		public Or()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x11, 8);
		}
	}
}
