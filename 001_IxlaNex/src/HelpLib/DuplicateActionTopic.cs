/*
 * Help topic that inserts type three times into a body covering copying the draw instance under
 * "Draw Order" and duplicating references and expressions.
 */
namespace HelpLib
{
	public class DuplicateActionTopic : HelpTopic
	{
		#region constructors
		public DuplicateActionTopic(string type)
			: base("Duplicate Action", "")
		{
			Body = "Duplicate Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Duplicates the " + type + ".\r\n" +
				"If the " + type + " is selected under “Draw Order”\r\n" +
				"you have the option to create a copy of the draw instance.\r\n" +
				"\r\n" +
				"All references and expressions of the " + type + " will also be duplicated.\r\n";
		}
		#endregion
	}
}
