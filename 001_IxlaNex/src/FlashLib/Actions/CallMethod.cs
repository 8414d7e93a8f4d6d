namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for CallMethod.
	/// </summary>
	public class CallMethod
	{
		public CallMethod()
		{
		}

		public void Write(Swf swf)
		{

			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x52, 8);
		}
	}
}
