/*
 * Returns a point collection blended between two input collections. The blend weight comes from
 * where a value lies between a start value and an end value. Run takes ready values, while
 * IIntelligenceFunction.Run first calculates the five argument nodes and then does the same steps.
 */
using System;
using System.Drawing;
using IxlaNex;
using ExpressionLib;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>Linear fade.</summary>
	/// <version>1</version>
	public class LinearFadeFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "LinearFade(startValue;endValue;value;startPoints;endPoints)"; }
		}

		public string Name
		{
			get { return "LinearFade"; }
		}

		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			float val_ = Convert.ToSingle(@params[0]);
			float val2_ = Convert.ToSingle(@params[1]);
			float val3_ = Convert.ToSingle(@params[2]);
			PointCollection p1_ = (PointCollection)@params[3];
			PointCollection p2_ = (PointCollection)@params[4];

			// A value at or beyond either bound returns that input collection object itself, not a
			// new one. This also means a start equal to the end never reaches the division below.
			if(val3_ <= val_)
				return p1_;
			else if(val3_ >= val2_)
				return p2_;

			// This is the fraction of the way from start to end, strictly between 0 and 1 here.
			// For example, start 0, end 10 and value 2.5 give 0.25.
			float value_ = (val3_ - val_)  / (val2_ - val_);

			// The result has as many points as the first collection, so the second must have at
			// least that many. Each point moves from its first-collection position toward the
			// second by the fraction.
			PointF[] ret_ = new PointF[p1_.Count];
			for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
			{
				PointF item1_ = p1_[i_];
				PointF item2_ = p2_[i_];
				ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_));
			}
			return new PointCollection(ret_);
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			float val_ = Convert.ToSingle(@params[0].Calc(calc, relative, this));
			float val2_ = Convert.ToSingle(@params[1].Calc(calc, relative, this));
			float val3_ = Convert.ToSingle(@params[2].Calc(calc, relative, this));
			PointCollection p1_ = (PointCollection)@params[3].Calc(calc, relative, this);
			PointCollection p2_ = (PointCollection)@params[4].Calc(calc, relative, this);

			if(val3_ <= val_)
				return p1_;
			else if(val3_ >= val2_)
				return p2_;

			float value_ = (val3_ - val_)  / (val2_ - val_);

			PointF[] ret_ = new PointF[p1_.Count];
			for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
			{
				PointF item1_ = p1_[i_];
				PointF item2_ = p2_[i_];
				ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_));
			}
			return new PointCollection(ret_);
		}
	}
}
