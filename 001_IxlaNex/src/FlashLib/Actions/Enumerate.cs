namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Enumerate.
	/// </summary>
	public class Enumerate
	{
		public Enumerate()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x46, 8);
		}
	}
}
