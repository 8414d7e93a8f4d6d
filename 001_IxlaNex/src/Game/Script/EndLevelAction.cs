/*
 * Plain script action that ends the level through the form. It is not a continue action, so
 * enclosing blocks keep running the statements after it.
 */
using System;
using IxlaNex;

namespace Game.Script
{
    public class EndLevelAction : IAction
    {
        #region IStatement Members

        public EndLevelAction()
        {

        }

        public void AddStatement(IStatement statement)
        {
            throw new Exception("Illegal statement");
        }

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            form.EndLevel();
        }

        #endregion IStatement Members

        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
