/*
 * Script loop that runs its nested actions once for each element of an ArrayList variable, storing
 * each element in an item variable first. The work happens in ExecuteContinue; Execute does
 * nothing. A nested continue action that returns false stops the whole loop and passes false
 * upward, which is how return, level end and restart actions break out of nesting.
 */
using System;
using System.Collections;
using IxlaNex;

namespace Game.Script
{
    public class ForEachAction : IExecuteContinueAction
    {
        #region IAction Members

        string m_array;
        string m_item;
        /// <summary>
        /// Every statement added here must be an IAction, because ExecuteContinue casts each entry
        /// while iterating.
        /// </summary>
        ArrayList m_statements = new ArrayList();
        public ForEachAction(string array, string item)
        {
            m_array = array;
            m_item = item;
        }

        #endregion

        #region IStatement Members

        public void AddStatement(IStatement statement)
        {
            m_statements.Add(statement);
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
        }

        public bool ExecuteContinue(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            // An empty array runs nothing and returns true, and the item variable keeps its
            // previous value.
            ArrayList array = (ArrayList)logic.GetVariable(m_array);
            foreach (object o in array)
            {
                // Assigned before the body so nested actions see the current element; after the
                // loop it still holds the last element.
                logic.SetVariable(m_item, o);
                foreach (IAction iAction in m_statements)
                {
                    if (iAction is IExecuteContinueAction)
                    {
                        if (((IExecuteContinueAction)iAction).ExecuteContinue(logic, form, scene) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        iAction.Execute(logic, form, scene);
                    }
                }
            }
            return true;
        }

        #endregion


        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
            // Both names must be declared in the variable manager, otherwise validation throws and
            // names the missing one.
            if (variableManager.IsDefined(m_array) == false)
            {
                throw new Exception("Array is not defined '" + m_array + "'");
            }
            if (variableManager.IsDefined(m_item) == false)
            {
                throw new Exception("Item is not defined '" + m_item + "'");
            }

            // The array type is only checked when the item is an QUARINO variable. Other
            // combinations pass validation without it.
            if (variableManager.GetVariableType(m_item) == VariableManager.VARIABLE_TYPE.QUARINO && variableManager.GetVariableType(m_array) != VariableManager.VARIABLE_TYPE.ARRAY)
            {
                throw new Exception("Invalid array type '" + m_array + "'");
                
            }
            
        }

        #endregion
    }
}
