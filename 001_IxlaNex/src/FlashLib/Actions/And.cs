namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for And.
	/// </summary>
	public class And
	{
		public And()
		{
		}

		public void Write(Swf swf)
		{
			// The byte overload writes the opcode as a single byte.
			swf.Write((byte) 0x10);
		}
	}
}
