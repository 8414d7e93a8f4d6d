/*
 * Morphs along a chain of point collections using a time argument. The time, scaled by the number
 * of gaps between collections, picks a segment. The first and last segments use straight linear
 * blending, and inner segments use Vecmath.Catmull with the neighbouring collections.
 * IIntelligenceFunction.Run calculates only the collection nodes its chosen branch reads. At least
 * two collections are needed.
 */
using System;
using System.Drawing;
using ExpressionLib;
using IxlaNex;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>Morphs between point collections over time.</summary>
	/// <version>1</version>
	public class MorphFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "Morph(time;points1;points2;...)     - Morphing between points with time"; }
		}

		public string Name
		{
			get { return "Morph"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Argument 0 is the time, so the collections sit at indices 1 through endIndex_, with
			// endIndex_ - 1 gaps between them.
			int endIndex_ = @params.Length - 1;
			// This is the segment position. With five collections endIndex_ is 5, and time 0.6
			// gives 0.6 * 4 = 2.4, which is 0.4 of the way from index 3 to index 4. Time is not
			// clamped, so values outside 0 to 1 extrapolate through the first or last branch.
			float value_ = Convert.ToSingle(@params[0]) * (endIndex_ - 1);
			// With two or three collections, every time lands in this branch or the next one, so
			// Catmull blending first appears with four collections. Each collection used must hold
			// at least as many points as the first one its branch reads.
			if(value_ <= 1)
			{
				PointCollection p1_ = (PointCollection)@params[1];
				PointCollection p2_ = (PointCollection)@params[2];

				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_));
				}
				return new PointCollection(ret_);
			}
			else if(value_ >= endIndex_ - 2)
			{
				PointCollection p1_ = (PointCollection)@params[@params.Length - 2];
				PointCollection p2_ = (PointCollection)@params[@params.Length - 1];
				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					// This is the fraction within the last segment, counted from the
					// second-to-last collection.
					ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_ - (endIndex_ - 2)));
				}
				return new PointCollection(ret_);
			}
			else
			{
				// value_ is above 1 here, so a_ is at least 1 and the four indices never reach the
				// time argument. Since value_ is below endIndex_ - 2, d_ stays at or below
				// endIndex_.
				int a_ = (int)Math.Floor(value_);
				int b_ = (int)Math.Floor(value_) + 1;
				int c_ = (int)Math.Floor(value_) + 2;
				int d_ = (int)Math.Floor(value_) + 3;

				PointCollection p1_ = (PointCollection)@params[a_];
				PointCollection p2_ = (PointCollection)@params[b_];
				PointCollection p3_ = (PointCollection)@params[c_];
				PointCollection p4_ = (PointCollection)@params[d_];

				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					PointF item3_ = p3_[i_];
					PointF item4_ = p4_[i_];
					// The curve runs between collections b_ and c_, with a_ and d_ as neighbours.
					// In the 2.4 example a_ is 2, the points come from indices 2 to 5, and the
					// fraction is 0.4.
					ret_[i_] = Vecmath.Catmull(item1_, item2_, item3_, item4_, value_ - a_);
				}
				return new PointCollection(ret_);
			}
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			int endIndex_ = @params.Length - 1;
			float value_ = Convert.ToSingle(@params[0].Calc(calc, relative, this)) * (endIndex_ - 1);
			if(value_ <= 1)
			{
				PointCollection p1_ = (PointCollection)@params[1].Calc(calc, relative, this);
				PointCollection p2_ = (PointCollection)@params[2].Calc(calc, relative, this);

				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_));
				}
				return new PointCollection(ret_);
			}
			else if(value_ >= endIndex_ - 2)
			{
				PointCollection p1_ = (PointCollection)@params[@params.Length - 2].Calc(calc, relative, this);
				PointCollection p2_ = (PointCollection)@params[@params.Length - 1].Calc(calc, relative, this);
				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					ret_[i_] = Vecmath.Add(item1_, Vecmath.Multiply(Vecmath.Subtract(item2_, item1_), value_ - (endIndex_ - 2)));
				}
				return new PointCollection(ret_);
			}
			else
			{
				int a_ = (int)Math.Floor(value_);
				int b_ = (int)Math.Floor(value_) + 1;
				int c_ = (int)Math.Floor(value_) + 2;
				int d_ = (int)Math.Floor(value_) + 3;

				PointCollection p1_ = (PointCollection)@params[a_].Calc(calc, relative, this);
				PointCollection p2_ = (PointCollection)@params[b_].Calc(calc, relative, this);
				PointCollection p3_ = (PointCollection)@params[c_].Calc(calc, relative, this);
				PointCollection p4_ = (PointCollection)@params[d_].Calc(calc, relative, this);

				PointF[] ret_ = new PointF[p1_.Count];
				for(int i_ = 0; i_ <= ret_.Length - 1; i_ += 1)
				{
					PointF item1_ = p1_[i_];
					PointF item2_ = p2_[i_];
					PointF item3_ = p3_[i_];
					PointF item4_ = p4_[i_];
					ret_[i_] = Vecmath.Catmull(item1_, item2_, item3_, item4_, value_ - a_);
				}
				return new PointCollection(ret_);
			}
		}
	}
}
