namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Less2.
	/// </summary>
	public class Less2
	{
		public Less2()
		{
		}

		/// <summary>
		/// Writes only the one-byte opcode. This action has no length field and no operands.
		/// </summary>
		public void Write(Swf swf)
		{
			// OP_less2 0x48
			swf.Write(0x48, 8);
		}
	}
}
