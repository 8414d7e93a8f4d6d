namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for GetProperty.
	/// </summary>
	public class GetProperty
	{
		public GetProperty()
		{
		}

		/// <summary>
		/// Writes only the one-byte opcode. This action has no length field and no operands.
		/// </summary>
		public void Write(Swf swf)
		{
			// pop n(instance), pop (num), push v(prop)
			swf.Write(0x22, 8);
		}
	}
}
