/*
 * Declares the contract for a script action that collects nested statements, checks them against a
 * variable manager and then runs against the game logic, form and scene.
 */
using IxlaNex;

namespace Game
{
    public interface IAction : IStatement
    {
        void AddStatement(IStatement statement);
        void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene);
        void Validate(VariableManager variableManager);
    }
}
