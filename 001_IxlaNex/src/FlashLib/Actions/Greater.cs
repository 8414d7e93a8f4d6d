namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Greater.
	/// </summary>
	public class Greater
	{
		public Greater()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x67, 8);
		}
	}
}
