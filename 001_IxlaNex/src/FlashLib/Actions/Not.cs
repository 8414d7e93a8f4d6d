namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Not.
	/// </summary>
	public class Not
	{
		public Not()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x12, 8);
		}
	}
}
