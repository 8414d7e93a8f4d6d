/*
 * Help topic whose body inserts type, so "switch" gives "Resets the switch properties to the
 * default values."
 */
namespace HelpLib
{
	public class ResetActionTopic : HelpTopic
	{
		#region constructors
		public ResetActionTopic(string type)
			: base("Reset Action", "")
		{
			Body = "Reset Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Resets the " + type + " properties to the default values.\r\n";
		}
		#endregion
	}
}
