namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetVariable.
	/// </summary>
	public class GetVariable
	{
		public GetVariable()
		{
		}

		/// <summary>
		/// Writes only the one-byte opcode. This action has no length field and no operands.
		/// </summary>
		public void Write(Swf swf)
		{
			// n(name) --> v(var)
			swf.Write(0x1C, 8);
		}
	}
}
