using System;
using System.Drawing;
using ExpressionLib;
using IxlaNex;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>Returns the normal of point.</summary>
	/// <version>1</version>
	public class NormalFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "Normal"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The argument must already be a PointF; the cast throws for any other type.
			PointF p_ = (PointF)@params[0];
			return Vecmath.Normal(p_);
		}
		/// <summary>Gets documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "Normal(vector)"; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			// Cast throws unless the node evaluates to a PointF.
			PointF p_ = (PointF)@params[0].Calc(calc, relative, this);
			return Vecmath.Normal(p_);
		}		
	}
}
