/*
 * Help topic whose body inserts type, so "matrix" yields "Places the matrix centered at
 * Point(0;0)."
 */
namespace HelpLib
{
	public class CenterActionTopic : HelpTopic
	{
		#region constructors
		public CenterActionTopic(string type)
			: base("Center Action", "")
		{
			Body = "Center Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Places the " + type + " centered at Point(0;0).\r\n";
		}
		#endregion
	}
}
