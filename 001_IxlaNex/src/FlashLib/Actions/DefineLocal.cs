namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for DefineLocal.
	/// </summary>
	public class DefineLocal
	{
		public DefineLocal()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x3C, 8);
		}
	}
}
