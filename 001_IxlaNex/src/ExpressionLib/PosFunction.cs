/*
 * Reads the Pos property of a PointElement argument. Through GetDependices it reports that results
 * for point elements depend on that property.
 */
using System;
namespace ExpressionLib
{
	using IxlaNex;
	// Summary:
	//     Returns the current position of a point.
	public class PosFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction, IVariableReferencePropertyUsage
	{
		public string Documentation
		{
			get
			{
				return "Pos(point)  -   Returns the position of point";
			}
		}

		public string Name
		{
			get
			{
				return "Pos";
			}
		}

		public Object Run(Object[] _params)
		{
			PointElement p = (PointElement) _params[0];
			return p.Pos;
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		public string[] GetDependices(System.Type type)
		{
			// Points depends on its position
			if (Object.ReferenceEquals(type, typeof(PointElement)))
			{
				string[] ret = new string[1];
				ret[0] = "Pos";
				return ret;
			}

			return null;
		}
		
		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			// The cast throws if the node does not evaluate to a PointElement.
			PointElement p = (PointElement)_params[0].Calc(calc, relative, this);
			return p.Pos;
		}
	}
}
