/*
 * Script action that evaluates an expression, parsed once at construction, and stores the result
 * in a named script variable each time it executes.
 */
using System;
using IxlaNex;
using ExpressionLib;

namespace Game.Script
{
    public class AssignAction : IAction
    {
        #region IStatement Members

        public string Variable;
        public ExpressionTreeNode Exp;
        public bool AssignToFigure = false;
        public AssignAction(string variable, string exp, Calculator calc)
        {
            Variable = variable;
            Exp = ExpressionTreeNode.Parse(exp, calc);
            // True when the target name contains a dot, such as hero.x, and false for a plain name
            // such as score.
            AssignToFigure = (variable.IndexOf(".") == -1) ? false : true;
        }

        public void AddStatement(IStatement statement)
        {
            throw new Exception("Invalid statement");
        }

        public void Execute(ScriptGameLogic logic, GameForm form, StickmanDocument scene)
        {
            logic.SetVariable(Variable, Exp.Calc(logic,null,null));
        }

        public void Validate(VariableManager variableManager)
        {
        }
        #endregion
    }
}
