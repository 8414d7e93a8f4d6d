/*
 * Declares a private parameterless delegate type inside an otherwise empty class.
 */
namespace Stickman
{
	public class RenderAction {
		private delegate void RefreshDelegate();
	}
}
