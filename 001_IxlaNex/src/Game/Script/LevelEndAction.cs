/*
 * Continue-style action that ends the level and returns false, so enclosing if and foreach blocks
 * stop executing their remaining statements. Execute does nothing, and added statements are
 * ignored.
 */
using IxlaNex;

namespace Game.Script
{
    public class LevelEndAction:IExecuteContinueAction
	{
		#region IStatement Members

        public LevelEndAction()
        {
        }


        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {

        }
        public bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            form.EndLevel();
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
