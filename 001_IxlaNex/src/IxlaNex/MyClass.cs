/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
namespace IxlaNex
{
	using System.Windows.Forms;

	public class MyClass
	{
		public MyClass()
		{
		}
	}
}
