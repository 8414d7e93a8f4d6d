using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class TextBorderInterpolator
	{
		public static TextBorderElement Between(TextBorderElement a, TextBorderElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			TextBorderElement copy = (TextBorderElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				TextBorderElement element = calc[name] as TextBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(a.Rectangle, b.Rectangle, t);
			else
			{
				TextBorderElement element = calc[name] as TextBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static TextBorderElement Between(TextBorderElement ppf, TextBorderElement pf, TextBorderElement nf, TextBorderElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			TextBorderElement copy = (TextBorderElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				TextBorderElement element = calc[name] as TextBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(ppf.Rectangle, pf.Rectangle, nf.Rectangle, nnf.Rectangle, t, ppt, pt, nt, nnt);
			else
			{
				TextBorderElement element = calc[name] as TextBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			return copy;
		}
	}
}
