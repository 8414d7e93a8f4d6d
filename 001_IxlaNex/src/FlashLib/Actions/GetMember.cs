namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetMember.
	/// </summary>
	public class GetMember
	{
		public GetMember()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x4E, 8);
		}
	}
}
