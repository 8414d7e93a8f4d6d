using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class SwirlEffectInterpolator
	{
		public static SwirlEffectElement Between(SwirlEffectElement a, SwirlEffectElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			SwirlEffectElement copy = (SwirlEffectElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Radius")) copy.Radius = Interpolator.BetweenSize(a.Radius, b.Radius, t);
			else
			{
				SwirlEffectElement element = calc[name] as SwirlEffectElement;
				if (element != null) copy.Radius = element.Radius;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Angle")) copy.Angle = a.Angle + (b.Angle - a.Angle) * t;
			else
			{
				SwirlEffectElement element = calc[name] as SwirlEffectElement;
				if (element != null) copy.Angle = element.Angle;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static SwirlEffectElement Between(SwirlEffectElement ppf, SwirlEffectElement pf, SwirlEffectElement nf, SwirlEffectElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			SwirlEffectElement copy = (SwirlEffectElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Radius")) copy.Radius = Interpolator.BetweenSize(ppf.Radius, pf.Radius, nf.Radius, nnf.Radius, t, ppt, pt, nt, nnt);
			else
			{
				SwirlEffectElement element = calc[name] as SwirlEffectElement;
				if (element != null) copy.Radius = element.Radius;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Angle")) copy.Angle = Vecmath.LazyCatmull(ppf.Angle, pf.Angle, nf.Angle, nnf.Angle, t, ppt, pt, nt, nnt);
			else
			{
				SwirlEffectElement element = calc[name] as SwirlEffectElement;
				if (element != null) copy.Angle = element.Angle;
			}

			return copy;
		}
	}
}
