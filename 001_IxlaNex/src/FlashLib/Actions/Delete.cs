namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Delete.
	/// </summary>
	public class Delete
	{
		public Delete()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x3A, 8);
		}
	}
}
