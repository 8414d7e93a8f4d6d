namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for NewMethod.
	/// </summary>
	public class NewMethod
	{
		public NewMethod()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x53, 8);
		}
	}
}
