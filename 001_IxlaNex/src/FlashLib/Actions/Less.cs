namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Less.
	/// </summary>
	public class Less
	{
		public Less()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x0F, 8);
		}

	}
}
