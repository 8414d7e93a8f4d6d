/*
 * Continue-style action whose only effect is returning false from ExecuteContinue. This stops the
 * enclosing if and foreach blocks and passes false up through each level of nesting.
 */
using IxlaNex;

namespace Game.Script
{
    public class ReturnAction : IExecuteContinueAction
    {
        #region IStatement Members

        public void AddStatement(IStatement statement)
        {
        }

        #endregion

        #region IAction Members

        public virtual void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {

        }
        public bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            return false;
        }
        #endregion


        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
