namespace HelpLib
{
	/// <summary>
	/// Class contains help text for the actions and the nodes.
	/// Other class implements the host functionality to use these functions.
	/// This class can be used to create an automatic help manual.
	/// </summary>
	public class HelpUtils
	{
		/// <summary>
		/// Everything useful here is static, so instances carry no state.
		/// </summary>
		public HelpUtils()
		{
		}

		#region Public variables and functions
		/// <summary>
		/// Divider placed under each title and each property heading in the topic texts. It ends in
		/// CRLF so the next text starts on a new line.
		/// </summary>
		public static string HEAD_LINE = "_______________________________________________________________________\r\n";
		#endregion
	}
}
