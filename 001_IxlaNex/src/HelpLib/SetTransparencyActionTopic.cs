namespace HelpLib
{
	/// <summary>
	/// Builds its body from the node type name that is passed in. A node sets the transparency of
	/// everything drawn under it; an element sets the transparency of its own colour.
	/// </summary>
	public class SetTransparencyActionTopic : HelpTopic
	{
		#region constructors
		public SetTransparencyActionTopic(string type)
			: this(type, true)
		{
		}

		public SetTransparencyActionTopic(string type, bool node)
			: base("Set Transparency Action", "")
		{
			Body = "Set Transparency Action\r\n" +
				HelpUtils.HEAD_LINE +
				(node
					? "Sets the transparency of everything drawn inside the " + type + ".\r\n"
					: "Sets the transparency of the " + type + " color.\r\n");
		}
		#endregion
	}
}
