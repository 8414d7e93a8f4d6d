/*
 * Returns the width and height of a RectangleF packed into a PointF, with X holding width and Y
 * holding height. Rectangle(pos;size) reads a size point back the same way.
 */
using System;
namespace ExpressionLib
{
	// Summary:
	//     Returns the size of a rectangle.
	public class SizeFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Size";
			}
		}

		public Object Run(Object[] _params)
		{
			// Example: x 5, y 6, width 3, height 4 gives (3,4), and the position is dropped. An
			// argument that is not a RectangleF throws on unboxing.
			System.Drawing.RectangleF rect = (System.Drawing.RectangleF)_params[0];
			return new System.Drawing.PointF(rect.Width, rect.Height);
		}

		public string Documentation
		{
			get
			{
				return "Size(rectangle)        -   Returns the size of rectangle";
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
			System.Drawing.RectangleF rect = (System.Drawing.RectangleF)_params[0].Calc(calc, relative, this);
			return new System.Drawing.PointF(rect.Width, rect.Height);
		}
	}
}
