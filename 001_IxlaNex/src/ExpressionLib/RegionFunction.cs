/*
 * Turns a shape value into a Region: a Region argument is cloned, and any other object needs a
 * parameterless CreatePath or GetGraphicsPath method returning a GraphicsPath. The expression-tree
 * entry point computes all arguments and hands them to the plain Run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace ExpressionLib
{
	/// <summary>
	/// Returns the region a shape variable (polygon, curve, rectangle, ellipse, text ...) covers, from the path the shape draws.
	/// </summary>
	public class RegionFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Region"; }
		}

		public string Documentation
		{
			get { return "Region(shape)   - The region a shape variable covers."; }
		}

		public object Run(object[] @params)
		{
			object shape = @params[0];
			// The clone gives the caller its own Region, so changing or disposing the result
			// leaves the argument untouched.
			if (shape is Region)
				return ((Region)shape).Clone();
			MethodInfo method = shape.GetType().GetMethod("CreatePath", Type.EmptyTypes);
			// GetGraphicsPath is looked up only when no public parameterless CreatePath exists.
			if (method == null)
				method = shape.GetType().GetMethod("GetGraphicsPath", Type.EmptyTypes);
			if (method == null || !typeof(GraphicsPath).IsAssignableFrom(method.ReturnType))
				throw new ArgumentException("Region needs a shape");
			return new Region((GraphicsPath)method.Invoke(shape, null));
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
