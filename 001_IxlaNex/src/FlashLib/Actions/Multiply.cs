namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Multiply.
	/// </summary>
	public class Multiply
	{
		public Multiply()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x0c, 8);
		}
	}
}
