/*
 * Continue-style action that restarts the level with argument -1 and returns false, which makes
 * enclosing if and foreach blocks abandon their remaining statements. Execute does nothing, and
 * added statements are discarded.
 */
using IxlaNex;

namespace Game.Script
{
    public class RestartLevelAction:IExecuteContinueAction
	{
		#region IStatement Members

        public RestartLevelAction()
        {
        }


        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {

        }
        public bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            form.RestartLevel(-1);
            return false;
        }

        #endregion

        public void AddStatement(IStatement statement)
        {
        }


        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
