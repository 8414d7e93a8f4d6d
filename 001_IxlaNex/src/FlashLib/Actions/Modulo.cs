namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Modulo.
	/// </summary>
	public class Modulo
	{
		public Modulo()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x3F, 8);
		}
	}
}
