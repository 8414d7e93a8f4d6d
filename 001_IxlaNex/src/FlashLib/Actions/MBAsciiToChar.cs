namespace FlashLib.Actions
{
	/// <summary>
	/// Summary description for MBAsciiToChar.
	/// </summary>
	public class MBAsciiToChar
	{
		/// <summary>
		/// The constructor takes no arguments and stores no state.
		/// </summary>
		public MBAsciiToChar()
		{
		}
	}
}
