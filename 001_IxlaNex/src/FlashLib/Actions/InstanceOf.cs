namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for InstanceOf.
	/// </summary>
	public class InstanceOf
	{
		public InstanceOf()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x54, 8);
		}
	}
}
