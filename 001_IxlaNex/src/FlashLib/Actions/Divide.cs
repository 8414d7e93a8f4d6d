namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Divide.
	/// </summary>
	public class Divide
	{
		public Divide()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x0D, 8);
		}
	}
}
