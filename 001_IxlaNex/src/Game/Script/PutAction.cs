/*
 * Script action that attaches a figure to a container of a parent in the scene's parent graph.
 */
using System;
using IxlaNex;

namespace Game.Script
{
    public class PutAction:IAction
    {
        #region IStatement Members

        string m_figure;
        string m_parent;
        string m_container;
        public PutAction(string figure,string parent,string container)
        {
            m_figure = figure;
            m_parent = parent;
            m_container = container;
        }
        public void AddStatement(IStatement statement)
        {
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            string path= (string)logic.GetVariable(m_figure);
            // Only the figure name is resolved through script variables; parent and container are
            // passed as written, with -1 as the final argument.
            scene.ParentGraph.AddConnection(path, m_parent, m_container, -1);
        }

        #endregion

        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
            // Validation requires both the figure and the parent names to be defined variables;
            // the container is not checked.
            if (variableManager.IsDefined(m_figure) == false)
            {
                throw new Exception("'" + m_figure + "' is not defined");
            }
            if (variableManager.IsDefined(m_parent) == false)
            {
                throw new Exception("'" + m_parent + "' is not defined");
            }
        }

        #endregion
    }
}
