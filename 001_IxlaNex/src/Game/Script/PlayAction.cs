/*
 * Script action that plays sounds in the order they were added, passing false as the second
 * PlaySound argument for a sound parameter and true for repeatSound.
 */
using System;
using System.Collections;
using IxlaNex;

namespace Game.Script
{
    public class PlayAction : IAction
    {

        private ArrayList m_statements = new ArrayList();
        #region IStatement Members
        public PlayAction()
        {
            
        }

        public void AddStatement(IStatement statement)
        {
            // Only ParamStatements named sound or repeatSound are accepted; anything else throws
            // while the script is being built, not during play.
            if (statement is ParamStatement && ((ParamStatement)statement).ParamName == "sound")
            {
                m_statements.Add(statement);
            }
            else if (statement is ParamStatement && ((ParamStatement)statement).ParamName == "repeatSound")
            {
                m_statements.Add(statement);
            }

            else
            {
                throw new Exception("Invalid statement");
            }
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            foreach (ParamStatement statement in m_statements)
            {
                if (statement.ParamName == "sound")
                {
                    // The value goes straight to PlaySound, unlike LoadAction's quarino parameter,
                    // which is looked up as a variable.
                    form.PlaySound(statement.Value, false);
                }
                else if (statement.ParamName == "repeatSound")
                {
                    form.PlaySound(statement.Value, true);
                }
            }
        }
        #endregion

        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
