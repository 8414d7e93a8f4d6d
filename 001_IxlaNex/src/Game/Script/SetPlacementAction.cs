/*
 * A script action that sets a figure's placement. AddStatement accepts assignments only to Offset,
 * Rotate, Scale or Shear. Execute evaluates them in the order they were added and writes each
 * result to the figure's placement.
 */
using System;

namespace Game.Script
{
	/// <summary>
	/// Summary description for SetPlacementAction.
	/// </summary>
	public class SetPlacementAction : IAction, IStatement
	{
		/// <summary>
		/// Name of a script variable whose value is the figure name, looked up when Execute runs.
		/// </summary>
		string m_figure;
		System.Collections.ArrayList m_statements = new System.Collections.ArrayList();

		public SetPlacementAction(string figure)
		{
			m_figure = figure;
		}

		#region IAction Members

		public void AddStatement(IStatement statement) 
		{
			// Unsupported statements throw as soon as they are added, so Execute only ever sees
			// the four accepted names.
			if (statement is AssignAction)
			{
				AssignAction assign = (AssignAction)statement;
				if (assign.Variable == "Offset")
				{
					m_statements.Add(statement);
				}
				else if (assign.Variable == "Rotate")
				{
					m_statements.Add(statement);
				}
				else if (assign.Variable == "Scale")
				{
					m_statements.Add(statement);
				}
				else if (assign.Variable == "Shear")
				{
					m_statements.Add(statement);
				}
				else 
				{
					throw new Exception("Unsupported parameter: "+assign.Variable+" (offset, rotate)");
				}
			}
			else 
			{
				throw new Exception("Unsupported parameter");
			}
		}

		public void Execute(ScriptGameLogic logic, GameForm form, IxlaNex.StickmanDocument scene) 
		{
			IxlaNex.QuarinoDocument figure = scene.GetFigure((string)logic.GetVariable(m_figure));
			foreach (AssignAction assign in m_statements)
			{
				if (assign.Variable == "Offset")
				{
					// Offset, Scale and Shear expressions must yield a PointF or the cast throws;
					// Rotate accepts any value Convert.ToSingle handles.
					figure.Placement.Offset = (System.Drawing.PointF)assign.Exp.Calc(logic, null, null);
				}
				else if (assign.Variable == "Rotate")
				{
					figure.Placement.Rotate = Convert.ToSingle(assign.Exp.Calc(logic, null, null));
				}
				else if (assign.Variable == "Scale")
				{
					figure.Placement.Scale = (System.Drawing.PointF)assign.Exp.Calc(logic, null, null);
				}
				else if (assign.Variable == "Shear")
				{
					figure.Placement.Shear = (System.Drawing.PointF)assign.Exp.Calc(logic, null, null);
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
