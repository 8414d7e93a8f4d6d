namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for NewObject.
	/// </summary>
	public class NewObject
	{
		public NewObject()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x40, 8);
		}
	}
}
