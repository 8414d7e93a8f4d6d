/*
 * A script action that exchanges values with a figure named by a script variable. Each assignment
 * either evaluates a script expression into the figure's calculator, or evaluates an expression
 * against the figure's calculator into a script variable.
 */
using System;

namespace Game.Script
{
	/// <summary>
	/// Summary description for UseAction.
	/// </summary>
	public class UseAction : IAction,IStatement
	{
		string m_name;
		System.Collections.ArrayList m_statements = new System.Collections.ArrayList();

		public UseAction(string name)
		{
			m_name = name;
		}

		#region IAction Members

		public void AddStatement(IStatement statement) 
		{
			if (statement is AssignAction) 
			{
				m_statements.Add(statement);
			}
			else 
			{
				throw new Exception("Invalid statement (Accepts assign statements only)");
			}
		}

		public void Execute(ScriptGameLogic logic, GameForm form, IxlaNex.StickmanDocument scene)  
		{
			IxlaNex.QuarinoDocument figure = scene.GetFigure((string)logic.GetVariable(m_name));
			foreach (AssignAction assign in m_statements)
			{
				// The direction also decides the evaluation context: script values flow into the
				// figure, and figure values flow into script variables.
				if (assign.AssignToFigure)
				{
					figure.Calculator.AssignValue(assign.Variable, assign.Exp.Calc(logic, null, null));
				}
				else 
				{
					logic.SetVariable(assign.Variable, assign.Exp.Calc(figure.Calculator, null, null));
				}				
			}
		}
		#endregion

		#region IStatement Members

		public void Validate(VariableManager variableManager)
		{
			// nothing to do
		}
		#endregion
	}
}
