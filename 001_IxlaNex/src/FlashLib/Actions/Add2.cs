namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Add2.
	/// </summary>
	public class Add2
	{
		public Add2()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x47, 8);
		}
	}
}
