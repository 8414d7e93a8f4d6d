/*
 * Returns a copy of a rectangle moved by the offset between a control position and an original
 * position, keeping its width and height.
 */
using System;
using System.Drawing;
using ExpressionLib;
using IxlaNex;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>Move.</summary>
	/// <version>1</version>
	public class MoveFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "Move"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// All three arguments are unboxed directly, so they must already hold a RectangleF and
			// two PointF values.
			RectangleF bounds = (RectangleF)@params[0];
			PointF controlPos = (PointF)@params[1];
			PointF orgPos = (PointF)@params[2];
			// The delta's X and Y are added to the rectangle's corner. For example, a delta of
			// (10, 20) moves a 50 by 20 rectangle at (10, 10) to (20, 30).
			PointF delta = Vecmath.Subtract(controlPos, orgPos);
			return new RectangleF(bounds.X + delta.X, bounds.Y + delta.Y, bounds.Width, bounds.Height);
		}

		/// <summary>Gets documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "Move(rectangle;controlPos;originalPos)"; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			RectangleF bounds = (RectangleF)@params[0].Calc(calc, relative, this);
			PointF controlPos = (PointF)@params[1].Calc(calc, relative, this);
			PointF orgPos = (PointF)@params[2].Calc(calc, relative, this);
			PointF delta = Vecmath.Subtract(controlPos, orgPos);
			return new RectangleF(bounds.X + delta.X, bounds.Y + delta.Y, bounds.Width, bounds.Height);
		}
	}
}
