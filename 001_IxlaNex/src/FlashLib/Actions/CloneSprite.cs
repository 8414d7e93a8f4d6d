namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for CloneSprite.
	/// </summary>
	public class CloneSprite
	{
		public CloneSprite()
		{
		}

		public void Write(Swf swf)
		{
			// Writes only the one-byte opcode. This action has no length field and no operands.
			swf.Write(0x24, 8);
		}
	}
}
