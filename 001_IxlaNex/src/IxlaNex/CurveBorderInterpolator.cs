using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class CurveBorderInterpolator
	{
		public static CurveBorderElement Between(CurveBorderElement a, CurveBorderElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			CurveBorderElement copy = (CurveBorderElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				CurveBorderElement element = calc[name] as CurveBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(a.Points, b.Points, t);
			else
			{
				CurveBorderElement element = calc[name] as CurveBorderElement;
				if (element != null) copy.Points = element.Points;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static CurveBorderElement Between(CurveBorderElement ppf, CurveBorderElement pf, CurveBorderElement nf, CurveBorderElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			CurveBorderElement copy = (CurveBorderElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				CurveBorderElement element = calc[name] as CurveBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(ppf.Points, pf.Points, nf.Points, nnf.Points, t, ppt, pt, nt, nnt);
			else
			{
				CurveBorderElement element = calc[name] as CurveBorderElement;
				if (element != null) copy.Points = element.Points;
			}

			return copy;
		}
	}
}
