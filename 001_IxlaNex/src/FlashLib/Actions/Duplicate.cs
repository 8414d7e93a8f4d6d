namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Duplicate.
	/// </summary>
	public class Duplicate
	{
		public Duplicate()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x4C, 8);
		}
	}
}
