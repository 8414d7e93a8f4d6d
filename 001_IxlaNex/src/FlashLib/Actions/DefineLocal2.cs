namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for DefineLocal2.
	/// </summary>
	public class DefineLocal2
	{
		public DefineLocal2()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x41, 8);
		}
	}
}
