/*
 * Help topic whose body inserts type, so "point" gives "Creates a new matrix and puts the point
 * inside it."
 */
namespace HelpLib
{
	public class PutInMatrixActionTopic : HelpTopic
	{
		#region constructors
		public PutInMatrixActionTopic(string type)
			: base("Put In Matrix Action", "")
		{
			Body = "Put In Matrix Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Creates a new matrix and puts the " + type + " inside it.\r\n";
		}
		#endregion
	}
}
