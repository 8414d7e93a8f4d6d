using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class RectangleInterpolator
	{
		public static RectangleElement Between(RectangleElement a, RectangleElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			RectangleElement copy = (RectangleElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(a.Brush, b.Brush, t);
			else
			{
				RectangleElement element = calc[name] as RectangleElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(a.Rectangle, b.Rectangle, t);
			else
			{
				RectangleElement element = calc[name] as RectangleElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static RectangleElement Between(RectangleElement ppf, RectangleElement pf, RectangleElement nf, RectangleElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			RectangleElement copy = (RectangleElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(ppf.Brush, pf.Brush, nf.Brush, nnf.Brush, t, ppt, pt, nt, nnt);
			else
			{
				RectangleElement element = calc[name] as RectangleElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(ppf.Rectangle, pf.Rectangle, nf.Rectangle, nnf.Rectangle, t, ppt, pt, nt, nnt);
			else
			{
				RectangleElement element = calc[name] as RectangleElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}
	}
}
