using System;
using System.Collections;
using IxlaNex;


namespace Game.Script
{
    /// <summary>
    /// Loads figures and sounds in the order they were listed. It accepts only quarino and sound
    /// parameters.
    /// </summary>
    public class LoadAction : IAction
    {
        private ArrayList m_statements = new ArrayList();
        #region IStatement Members
        public LoadAction()
        {
            
        }

        public void AddStatement(IStatement statement)
        {
            if (statement is ParamStatement && ((ParamStatement)statement).ParamName == "quarino")
            {
                m_statements.Add(statement);
            }
            else if (statement is ParamStatement && ((ParamStatement)statement).ParamName == "sound")
            {
                m_statements.Add(statement);
            }
            
            else
            {
                throw new Exception("Invalid statement (Accepts quarino, sound)");
            }
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            foreach (ParamStatement statement in m_statements)
            {
                if (statement.ParamName == "quarino")
                {
                    // An quarino value is a variable name whose value is the path, while a sound
                    // value is used as the path directly.
                    string path = (string)logic.GetVariable(statement.Value);
                    string file = logic.InputFile(path);
                    // The path is also passed as the key for the loaded figure, and form.LoadSound
                    // gets the sound path the same way.
                    form.LoadQuarino(path, file);
                }
                else if (statement.ParamName == "sound")
                {
                    string path = statement.Value;
                    string file = logic.InputFile(path);
                    form.LoadSound(path, file);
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
