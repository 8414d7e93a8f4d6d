/*
 * Builds the StrokeElement shown between animation key frames. Both Between overloads handle Pen,
 * Points, StartParam and EndParam the same way. Each property is checked on its own against the
 * calculator under the key name plus "." plus the property name. Resolution, RotateChildren and
 * Name are never blended; they come unchanged from the copied key frame. With no calculator, all
 * four properties are blended.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class StrokeInterpolator
	{
		/// <summary>
		/// Linear blend with t as the fraction of the way from a to b. t is not clamped, so t = 0
		/// gives a's values and t = 1 gives b's.
		/// </summary>
		public static StrokeElement Between(StrokeElement a, StrokeElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			StrokeElement copy = (StrokeElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				// If the calculator holds no StrokeElement under name, the copy keeps a's pen; the
				// other three properties follow the same rule. When the calculator does hold one,
				// the copy shares that element's Pen object.
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(a.Points, b.Points, t);
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.Points = element.Points;
			}

			// Example: StartParam 0 in a and 0.5 in b at t = 0.4 gives 0 + 0.5 × 0.4 = 0.2.
			if (calc == null || calc.IsExpressionFree(name + ".StartParam")) copy.StartParam = a.StartParam + (b.StartParam - a.StartParam) * t;
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.StartParam = element.StartParam;
			}

			if (calc == null || calc.IsExpressionFree(name + ".EndParam")) copy.EndParam = a.EndParam + (b.EndParam - a.EndParam) * t;
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.EndParam = element.EndParam;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static StrokeElement Between(StrokeElement ppf, StrokeElement pf, StrokeElement nf, StrokeElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			// pf, the key before t, is the one copied, so its Resolution and RotateChildren carry
			// over. ppf and nnf are read only as inputs to the curve.
			StrokeElement copy = (StrokeElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.Pen = element.Pen;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(ppf.Points, pf.Points, nf.Points, nnf.Points, t, ppt, pt, nt, nnt);
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.Points = element.Points;
			}

			if (calc == null || calc.IsExpressionFree(name + ".StartParam")) copy.StartParam = Vecmath.LazyCatmull(ppf.StartParam, pf.StartParam, nf.StartParam, nnf.StartParam, t, ppt, pt, nt, nnt);
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.StartParam = element.StartParam;
			}

			if (calc == null || calc.IsExpressionFree(name + ".EndParam")) copy.EndParam = Vecmath.LazyCatmull(ppf.EndParam, pf.EndParam, nf.EndParam, nnf.EndParam, t, ppt, pt, nt, nnt);
			else
			{
				StrokeElement element = calc[name] as StrokeElement;
				if (element != null) copy.EndParam = element.EndParam;
			}

			return copy;
		}
	}
}
