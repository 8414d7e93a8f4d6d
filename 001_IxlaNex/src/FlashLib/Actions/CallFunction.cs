namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for CallFunction.
	/// </summary>
	public class CallFunction
	{
		public CallFunction()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x3D, 8);
		}
	}
}
