/*
 * Data source that lists its topics into an ObjectBrowserForm.
 */
namespace HelpLib
{
	public interface IObjectBrowserData
	{
		void ListTopics(ObjectBrowserForm form);
	}
}
