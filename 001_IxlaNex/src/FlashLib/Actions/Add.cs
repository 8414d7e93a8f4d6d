namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Add.
	/// </summary>
	public class Add
	{
		public Add()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x0A, 8);
		}
	}
}
