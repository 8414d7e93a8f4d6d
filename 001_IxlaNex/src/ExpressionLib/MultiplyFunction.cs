/*
 * Multiplies two arguments. When either side is a PointF it scales the point by the number;
 * otherwise it multiplies two doubles.
 */
using System;
using System.Drawing;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Multiply.</summary>
	/// <version>16</version>
	public class MultiplyFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "Multiply"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The first argument is tested first, so when it is a point the second must convert to
			// float. For example, (2, 3) times 1.5 gives the PointF (3, 4.5), while two numbers
			// give a double.
			if(@params[0] is PointF)
			{
				PointF vector_ = (PointF)@params[0];
				float value_ = Convert.ToSingle(@params[1]);
				return new PointF(vector_.X * value_, vector_.Y * value_);
			}
			else if(@params[1] is PointF)
			{
				PointF vector_ = (PointF)@params[1];
				float value_ = Convert.ToSingle(@params[0]);
				return new PointF(vector_.X * value_, vector_.Y * value_);
			}
			else
				return Convert.ToDouble(@params[0]) * Convert.ToDouble(@params[1]);
		}
		/// <summary>Gets documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "Multiply(point;factor)\r\nMultiply(factor;point)\r\nMultiply(number1;number2)"; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			// Both nodes are calculated once up front, so the type tests and the multiplication
			// reuse the same results.
			object p1_ = @params[0].Calc(calc, relative, this);
			object p2_ = @params[1].Calc(calc, relative, this);
			// The type tests run in the same order as in Run, so both variants treat the same
			// argument types alike.
			if(p1_ is PointF)
			{
				PointF vector_ = (PointF)p1_;
				float value_ = Convert.ToSingle(p2_);
				return new PointF(vector_.X * value_, vector_.Y * value_);
			}
			else if(p2_ is PointF)
			{
				PointF vector_ = (PointF)p2_;
				float value_ = Convert.ToSingle(p1_);
				return new PointF(vector_.X * value_, vector_.Y * value_);
			}
			else
				return Convert.ToDouble(p1_) * Convert.ToDouble(p2_);
		}
	}

}
