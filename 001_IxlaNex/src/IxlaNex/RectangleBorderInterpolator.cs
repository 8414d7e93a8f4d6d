using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class RectangleBorderInterpolator
	{
		public static RectangleBorderElement Between(RectangleBorderElement a, RectangleBorderElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			RectangleBorderElement copy = (RectangleBorderElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				RectangleBorderElement element = calc[name] as RectangleBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(a.Rectangle, b.Rectangle, t);
			else
			{
				RectangleBorderElement element = calc[name] as RectangleBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static RectangleBorderElement Between(RectangleBorderElement ppf, RectangleBorderElement pf, RectangleBorderElement nf, RectangleBorderElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			RectangleBorderElement copy = (RectangleBorderElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				RectangleBorderElement element = calc[name] as RectangleBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(ppf.Rectangle, pf.Rectangle, nf.Rectangle, nnf.Rectangle, t, ppt, pt, nt, nnt);
			else
			{
				RectangleBorderElement element = calc[name] as RectangleBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}
	}
}
