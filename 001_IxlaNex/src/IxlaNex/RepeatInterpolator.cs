/*
 * Builds the element shown between key frames: Offset, Rotate and Scale are each blended unless
 * the calculator holds a formula for that property, in which case the live value of the variable
 * called name is used. Items is never blended and comes from the copied key frame.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class RepeatInterpolator
	{
		public static RepeatElement Between(RepeatElement a, RepeatElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			// A fresh copy has no PropertyChanged subscribers, so the setters below only store
			// values.
			RepeatElement copy = (RepeatElement)a.Copy();

			// Linear: offsets (0,0) and (100,0) at t 0.25 give (25,0). A null calculator means
			// every property is blended.
			if (calc == null || calc.IsExpressionFree(name + ".Offset")) copy.Offset = Vecmath.Add(a.Offset, Vecmath.Multiply(Vecmath.Subtract(b.Offset, a.Offset), t));
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				// If name does not resolve to a RepeatElement, the value copied from a is kept.
				if (element != null) copy.Offset = element.Offset;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Rotate")) copy.Rotate = a.Rotate + (b.Rotate - a.Rotate) * t;
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				if (element != null) copy.Rotate = element.Rotate;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Scale")) copy.Scale = Vecmath.Add(a.Scale, Vecmath.Multiply(Vecmath.Subtract(b.Scale, a.Scale), t));
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				if (element != null) copy.Scale = element.Scale;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static RepeatElement Between(RepeatElement ppf, RepeatElement pf, RepeatElement nf, RepeatElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			// Items and anything else not set below come from pf.
			RepeatElement copy = (RepeatElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Offset")) copy.Offset = Vecmath.LazyCatmull(ppf.Offset, pf.Offset, nf.Offset, nnf.Offset, t, ppt, pt, nt, nnt);
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				if (element != null) copy.Offset = element.Offset;
			}

			// Each property is checked on its own, so a formula on Rotate still leaves Offset and
			// Scale on the curve.
			if (calc == null || calc.IsExpressionFree(name + ".Rotate")) copy.Rotate = Vecmath.LazyCatmull(ppf.Rotate, pf.Rotate, nf.Rotate, nnf.Rotate, t, ppt, pt, nt, nnt);
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				if (element != null) copy.Rotate = element.Rotate;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Scale")) copy.Scale = Vecmath.LazyCatmull(ppf.Scale, pf.Scale, nf.Scale, nnf.Scale, t, ppt, pt, nt, nnt);
			else
			{
				RepeatElement element = calc[name] as RepeatElement;
				if (element != null) copy.Scale = element.Scale;
			}

			return copy;
		}
	}
}
