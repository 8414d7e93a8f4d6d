using System;

namespace HelpLib
{
	/// <summary>
	/// Help topic describing the draw action.
	/// </summary>
	public class DrawActionTopic : HelpTopic
	{
		/// <summary>
		/// The type text is placed directly into the help body.
		/// </summary>
		public DrawActionTopic( string type )
			: base( "Draw Action", "" )
		{
			Body =
				"Draw Action\r\n" +
				HelpUtils.HEAD_LINE +
				"Creates a new draw instance of the " + type + ".\r\n";
		}
	}
}
