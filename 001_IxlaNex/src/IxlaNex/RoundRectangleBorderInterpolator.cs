/*
 * Builds the rounded-rectangle border shown between key frames: Pen, Rectangle, RX and RY are each
 * blended through the Interpolator helpers unless the calculator holds a formula for that
 * property, in which case the live value of the variable called name is used. Every other property
 * comes unchanged from the copied key frame.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class RoundRectangleBorderInterpolator
	{
		public static RoundRectangleBorderElement Between(RoundRectangleBorderElement a, RoundRectangleBorderElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			RoundRectangleBorderElement copy = (RoundRectangleBorderElement)a.Copy();

			// A null calculator means every property is blended; otherwise the key is name plus
			// the property, e.g. Box.Pen for an element named Box.
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				// If name does not resolve to a RoundRectangleBorderElement, the value copied from
				// a stays.
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(a.Rectangle, b.Rectangle, t);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			// Each property is tested on its own: with a formula only on Box.RX, Pen, Rectangle
			// and RY are blended while RX is taken from calc["Box"].
			if (calc == null || calc.IsExpressionFree(name + ".RX")) copy.RX = Interpolator.BetweenSize(a.RX, b.RX, t);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.RX = element.RX;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RY")) copy.RY = Interpolator.BetweenSize(a.RY, b.RY, t);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.RY = element.RY;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static RoundRectangleBorderElement Between(RoundRectangleBorderElement ppf, RoundRectangleBorderElement pf, RoundRectangleBorderElement nf, RoundRectangleBorderElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			// The curve variant starts from pf, so properties not handled below take pf's values,
			// not ppf's or nf's.
			RoundRectangleBorderElement copy = (RoundRectangleBorderElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.Pen = element.Pen;
			}

			// Same per-property rule as the two-frame variant; t and the four frame times are
			// passed through to the helpers unchanged.
			if (calc == null || calc.IsExpressionFree(name + ".Rectangle")) copy.Rectangle = Interpolator.BetweenRectangle(ppf.Rectangle, pf.Rectangle, nf.Rectangle, nnf.Rectangle, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.Rectangle = element.Rectangle;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RX")) copy.RX = Interpolator.BetweenSize(ppf.RX, pf.RX, nf.RX, nnf.RX, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.RX = element.RX;
			}

			if (calc == null || calc.IsExpressionFree(name + ".RY")) copy.RY = Interpolator.BetweenSize(ppf.RY, pf.RY, nf.RY, nnf.RY, t, ppt, pt, nt, nnt);
			else
			{
				RoundRectangleBorderElement element = calc[name] as RoundRectangleBorderElement;
				if (element != null) copy.RY = element.RY;
			}

			return copy;
		}
	}
}
