namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for InitObject.
	/// </summary>
	public class InitObject
	{
		public InitObject()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x43, 8);
		}
	}
}
