/*
 * Builds a PointF from two numbers, or picks one element out of a PointCollection by index,
 * choosing by the type of the first argument. Run takes values that are already evaluated, while
 * the IIntelligenceFunction form first evaluates each tree node through the calculator.
 */
using System;
namespace ExpressionLib
{
	using IxlaNex;
	/// <summary>
	/// Returns a new point.
	/// </summary>
	public class PointFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Point";
			}
		}

		public Object Run(Object[] _params)
		{
			// A PointCollection first argument selects the (coll;index) form; anything else is
			// read as an x coordinate and converted with Convert.ToSingle.
			if (_params[0] is PointCollection)
			{
				// point coll variable
				PointCollection coll = (PointCollection)_params[0];
				int index = Convert.ToInt32(_params[1]);
				return coll[index];
			}
			else
			{
				return new System.Drawing.PointF(System.Convert.ToSingle(_params[0]), System.Convert.ToSingle(_params[1]));
			}
		}

		public string Documentation
		{
			get
			{
				return this.Name + "(x;y)" + @"
" + this.Name + "(coll;index)";
			}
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
			// The first node is evaluated once and its value decides the form before the second
			// node is evaluated.
			object xval = _params[0].Calc(calc, relative, this);
			if (xval is PointCollection)
			{
				// point coll variable
				PointCollection coll = (PointCollection)xval;
				int index = Convert.ToInt32(_params[1].Calc(calc, relative, this));
				return coll[index];
			}
			else
			{
				return new System.Drawing.PointF(System.Convert.ToSingle(xval), System.Convert.ToSingle(_params[1].Calc(calc, relative, this)));
			}
		}
	}
}
