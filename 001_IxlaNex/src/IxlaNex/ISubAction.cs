/*
 * A single step that does its work when DoAction is called.
 */
namespace IxlaNex
{
	public interface ISubAction
	{
		void DoAction();
	}
}
