namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for Equals.
	/// </summary>
	public class Equals
	{
		public Equals()
		{
		}

		public void Write(Swf swf)
		{
			// The byte overload writes the opcode as a single byte.
			swf.Write((byte) 0x0e);
		}
	}
}
