/*
 * Builds a PointCollection in one of two modes. With more than two arguments, a PointCollection
 * first and a numeric second, it reads groups of four (points, start index, end index, direction)
 * and appends a wrapped run of points for each group. Otherwise it appends every point argument
 * and all points of every collection argument, in order.
 */
using System;
using System.Drawing;
using Microsoft.VisualBasic;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Creates a point collection.</summary>
	/// <version>1</version>
	public class PointCollectionFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Name
		{
			get { return "PointCollection"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			if(@params.Length == 0)
				return new PointCollection();

			// With exactly two arguments the concatenation path always runs, so (points; 3)
			// appends the points and ignores the number. Range mode reads params[i_ + 3] for every
			// group, so the argument count must be a multiple of four.
			if(@params.Length > 2 && @params[0] is PointCollection && Information.IsNumeric(@params[1]))
			{
				PointCollection pts_;
			PointCollection results_ = new PointCollection();
				for(int i_ = 0; i_ <= @params.Length - 1; i_ += 4)
				{
					pts_ = (PointCollection)@params[i_];
					int st_ = Convert.ToInt32(@params[i_ + 1]);
					int en_ = Convert.ToInt32(@params[i_ + 2]);
					int dir_ = Convert.ToInt32(@params[i_ + 3]);
					// Only directions 1 and -1 shift the end by one lap so the run can cross index
					// 0. With 5 points, start 3, end 1 and direction 1, the end becomes 6; with
					// start 1, end 3 and direction -1, it becomes -2.
					if(dir_ == 1 && en_ < st_)
						en_ += pts_.Count;
					else if(dir_ == -1 && en_ > st_)
						en_ -= pts_.Count;

					// With direction 1, n_ rises to en_; with -1, n_ falls to en_.
					for(int n_ = st_; dir_ < 0 ? n_ >= en_ : n_ <= en_; n_ += dir_)
					{
						// Both ends are included, and the modulo folds the counter back into
						// range, so the two examples take indices 3, 4, 0, 1 and 1, 0, 4, 3. C# %
						// keeps the sign of n_, which is why negative results are shifted up by
						// Count.
						int ind_ = n_ % pts_.Count;
						if(ind_ < 0)
							ind_ += pts_.Count;

						results_.AddPoint(pts_[ind_]);
					}
				}
				return results_;
			}
			else
			{
			PointCollection results_ = new PointCollection();
			foreach(object item_ in @params)
			{
				// Arguments that are neither a PointF nor a PointCollection are skipped.
				if(item_ is PointF)
					results_.AddPoint((PointF)item_);
				else if(item_ is PointCollection)
					results_.AddRange(((PointCollection)item_).GetPoints());
			}
			return results_;
			}
		}
		
		/// <summary>Gets documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "PointCollection(point1;point2;...)\r\nPointCollection(points1;startIndex1;endIndex1;direction1;points2;...)"; }
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			if(@params.Length == 0)
				return new PointCollection();

			// Nodes 0 and 1 are calculated here for the mode test and then calculated again inside
			// the loop.
			if(@params.Length > 2 && @params[0].Calc(calc, relative, this) is PointCollection && Information.IsNumeric(@params[1].Calc(calc, relative, this)))
			{
				PointCollection pts_;
				PointCollection results_ = new PointCollection();
				for(int i_ = 0; i_ <= @params.Length - 1; i_ += 4)
				{
					pts_ = (PointCollection)@params[i_].Calc(calc, relative, this);
					int st_ = Convert.ToInt32(@params[i_ + 1].Calc(calc, relative, this));
					int en_ = Convert.ToInt32(@params[i_ + 2].Calc(calc, relative, this));
					int dir_ = Convert.ToInt32(@params[i_ + 3].Calc(calc, relative, this));
					if(dir_ == 1 && en_ < st_)
						en_ += pts_.Count;
					else if(dir_ == -1 && en_ > st_)
						en_ -= pts_.Count;

					for(int n_ = st_; dir_ < 0 ? n_ >= en_ : n_ <= en_; n_ += dir_)
					{
						int ind_ = n_ % pts_.Count;
						if(ind_ < 0)
							ind_ += pts_.Count;

						results_.AddPoint(pts_[ind_]);
					}
				}
				return results_;
			}
			else
			{
				PointCollection results_ = new PointCollection();
				object o_;
				int index_ = 0;
				foreach(ExpressionTreeNode item_ in @params)
				{
					o_ = item_.Calc(calc, relative, this);
					if(o_ is PointF)
						results_.AddPoint((PointF)o_);
					else if(o_ is PointCollection)
						results_.AddRange(((PointCollection)o_).GetPoints());

					++index_;
				}
				return results_;
			}
		}
	}
}
