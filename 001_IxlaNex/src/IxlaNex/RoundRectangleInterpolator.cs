/*
 * Produces the round rectangle shown between key frames, one property at a time. Both overloads
 * walk Brush, Rectangle, RX and RY in the same way. A property with no formula is handed to
 * Interpolator's brush, rectangle or size helper. A driven property is read from the calculator's
 * element of the same name. Every assignment lands on the new copy, not on the key frames passed
 * in.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class RoundRectangleInterpolator
	{
		public static RoundRectangleElement Between(RoundRectangleElement a, RoundRectangleElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			// Copying first means any property the loop below does not set keeps a's value.
			RoundRectangleElement copy = (RoundRectangleElement)a.Copy();

			// A property counts as driven when the calculator reports an expression on name plus
			// the property, e.g. "rr1.Brush" for name "rr1". With no calculator, every property is
			// blended.
			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(a.Brush, b.Brush, t);
			else
			{
				// If the calculator's entry under that name is not a RoundRectangleElement, the
				// assignment is skipped and the property keeps a's value from the copy.
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(a.Rectangle, b.Rectangle, t);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			// RX and RY go through the size helper, one radius at a time.
			if (calc == null || calc.IsExpressionFree(name + ".RX")) copy.RX = Interpolator.BetweenSize(a.RX, b.RX, t);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.RX = element.RX;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RY")) copy.RY = Interpolator.BetweenSize(a.RY, b.RY, t);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.RY = element.RY;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static RoundRectangleElement Between(RoundRectangleElement ppf, RoundRectangleElement pf, RoundRectangleElement nf, RoundRectangleElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			// pf is the base, so a driven property whose element cannot be resolved keeps pf's
			// value. ppf and nnf, with their times, only feed the curve helpers.
			RoundRectangleElement copy = (RoundRectangleElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Brush")) copy.Brush = Interpolator.BetweenBrush(ppf.Brush, pf.Brush, nf.Brush, nnf.Brush, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(ppf.Rectangle, pf.Rectangle, nf.Rectangle, nnf.Rectangle, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RX")) copy.RX = Interpolator.BetweenSize(ppf.RX, pf.RX, nf.RX, nnf.RX, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.RX = element.RX;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RY")) copy.RY = Interpolator.BetweenSize(ppf.RY, pf.RY, nf.RY, nnf.RY, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleElement element = calc[name] as RoundRectangleElement;
				if (element != null) copy.RY = element.RY;
			}

			return copy;
		}
	}
}
