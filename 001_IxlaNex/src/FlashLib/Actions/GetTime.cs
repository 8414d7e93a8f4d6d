namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetTime.
	/// </summary>
	public class GetTime
	{
		public GetTime()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x34, 8);
		}
	}
}
