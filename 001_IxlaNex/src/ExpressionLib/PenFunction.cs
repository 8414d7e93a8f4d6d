/*
 * Creates a System.Drawing Pen from a color and a width, with round start caps, round end caps and
 * round line joins.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Pen.</summary>
	/// <version>1</version>
	public class PenFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "Pen"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The color argument is unboxed, so it must hold a Color, and the width goes through
			// Convert.ToSingle. A new Pen is made on every call and handed to the caller, who owns
			// it and its Dispose.
			Pen p_ = new Pen((Color)@params[0], Convert.ToSingle(@params[1]));
			p_.StartCap = LineCap.Round;
			p_.EndCap = LineCap.Round;
			p_.LineJoin = LineJoin.Round;
			return p_;
		}

		/// <summary>Gets the documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "Pen(color;width)"; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			Pen p_ = new Pen((Color)@params[0].Calc(calc, relative, this), Convert.ToSingle(@params[1].Calc(calc, relative, this)));
			p_.StartCap = LineCap.Round;
			p_.EndCap = LineCap.Round;
			p_.LineJoin = LineJoin.Round;
			return p_;
		}
	}
}
