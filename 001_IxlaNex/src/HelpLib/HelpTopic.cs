/*
 * Holds a help entry's title, body text and an ordered list of child topics. The action topic
 * classes derive from it and set Body after construction.
 */
namespace HelpLib
{
	public class HelpTopic
	{
		#region constructors
		public HelpTopic(string title, string body)
		{
			m_title = title;
			m_body = body;
		}
		#endregion

		#region methods
		public void AddChild(HelpTopic child)
		{
			m_children.Add(child);
		}

		/// <summary>
		/// Returns a new array, so changing it leaves this topic's child list untouched; with no
		/// children the array is empty.
		/// </summary>
		public HelpTopic[] GetChildren()
		{
			HelpTopic[] children = new HelpTopic[m_children.Count];

			m_children.CopyTo(children, 0);

			return children;
		}
		#endregion

		#region properties
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		public string Body
		{
			get { return m_body; }
			set { m_body = value; }
		}
		#endregion

		#region fields
		private string m_title;
		private string m_body;

		private System.Collections.ArrayList m_children = new System.Collections.ArrayList();
		#endregion

	}
}
