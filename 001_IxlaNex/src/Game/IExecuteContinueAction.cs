/*
 * An action whose continue step takes script logic, form and scene, returning a flag.
 */
using IxlaNex;

namespace Game
{
    public interface IExecuteContinueAction : IAction
    {
        bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene);
    }
}
