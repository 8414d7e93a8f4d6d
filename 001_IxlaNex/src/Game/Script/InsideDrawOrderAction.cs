/*
 * Script action that reorders drawing so that a figure comes after a named container inside a
 * parent figure, by adding a move operation to the scene's draw order graph.
 */
using System;
using IxlaNex;

namespace Game.Script
{
    public class InsideDrawOrderAction: IAction
    {
        string m_figure;
        string m_parent;
        string m_container;
        public InsideDrawOrderAction(string figure, string parent, string container)
        {
            m_figure = figure;
            m_parent = parent;
            m_container = container;
        }
     #region IStatement Members

        public void AddStatement(IStatement statement)
        {
            throw new Exception("Does not support statements");
        }

        #endregion

        #region IAction Members

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            string figure = (string)logic.GetVariable(m_figure);
            string parent = (string)logic.GetVariable(m_parent);
            // Figure and parent come from variables, but the container name is used literally. For
            // example, a parent value of level\hero with container hand targets level\hero\hand.
            scene.DrawOrderGraph.AddOperation(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, figure, parent + "\\" + m_container));
        }

        #endregion

        #region IAction Members


        public void Validate(VariableManager variableManager)
        {
        }

        #endregion
    }
}
