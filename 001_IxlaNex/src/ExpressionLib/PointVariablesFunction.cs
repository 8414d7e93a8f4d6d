/*
 * Gathers its arguments into a PointElement array in argument order; no arguments give an empty
 * array.
 */
using System;
using System.Collections.Generic;
namespace ExpressionLib
{
	using IxlaNex;
	/// <summary>
	/// Returns a collection of point variables
	/// </summary>
	public class PointVariablesFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction, IStructureFunction
	{
		public string Documentation
		{
			get
			{
				return "PointVariables(pointVar1;pointVar2;...)     - Returns a collection of point variables";
			}
		}

		public string Name
		{
			get
			{
				return "PointVariables";
			}
		}

		public Object Run(Object[] _params)
		{
			var points = new PointElement[_params.Length];
			// Array.CopyTo checks each element against PointElement, so an argument that is not a
			// point makes the copy throw.
			_params.CopyTo(points, 0);
			return points;
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			var points = new PointElement[_params.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// Each node is evaluated in order and cast; a result that is not a PointElement
				// throws InvalidCastException.
				points[i] = (PointElement) _params[i].Calc(calc, relative, this);
			}

			return points;
		}
	}
}
