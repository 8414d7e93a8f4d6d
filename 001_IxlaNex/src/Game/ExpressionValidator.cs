/*
 * Walks an expression tree depth first and throws on the first variable node whose name the
 * VariableManager does not define. Nodes with null SubNodes are treated as leaves.
 */
using System;

namespace Game
{
	public class ExpressionValidator
	{
		public static void Validate(ExpressionLib.ExpressionTreeNode exp,VariableManager variableManager) 
		{
			ValidateNode(exp,variableManager);
		}

		private static void ValidateNode(ExpressionLib.ExpressionTreeNode exp,VariableManager variableManager) 
		{
			if (exp.NodeType == ExpressionLib.ExpressionTreeNode.NODE_TYPE.VARIABLE)
			{
				if (!variableManager.IsDefined((string)exp.Value)) 
				{
					throw new Exception("Variable is not defined: "+(string)exp.Value);
				}
			}

			if (exp.SubNodes != null) 
			{
				foreach (ExpressionLib.ExpressionTreeNode node in exp.SubNodes) 
				{
					ValidateNode(node,variableManager);
				}
			}
		}
	}
}
