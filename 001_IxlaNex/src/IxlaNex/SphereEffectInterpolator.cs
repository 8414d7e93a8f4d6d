using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class SphereEffectInterpolator
	{
		public static SphereEffectElement Between(SphereEffectElement a, SphereEffectElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			SphereEffectElement copy = (SphereEffectElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Radius")) copy.Radius = Interpolator.BetweenSize(a.Radius, b.Radius, t);
			else
			{
				SphereEffectElement element = calc[name] as SphereEffectElement;
				if (element != null) copy.Radius = element.Radius;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Factor")) copy.Factor = a.Factor + (b.Factor - a.Factor) * t;
			else
			{
				SphereEffectElement element = calc[name] as SphereEffectElement;
				if (element != null) copy.Factor = element.Factor;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static SphereEffectElement Between(SphereEffectElement ppf, SphereEffectElement pf, SphereEffectElement nf, SphereEffectElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			SphereEffectElement copy = (SphereEffectElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".Radius")) copy.Radius = Interpolator.BetweenSize(ppf.Radius, pf.Radius, nf.Radius, nnf.Radius, t, ppt, pt, nt, nnt);
			else
			{
				SphereEffectElement element = calc[name] as SphereEffectElement;
				if (element != null) copy.Radius = element.Radius;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Factor")) copy.Factor = Vecmath.LazyCatmull(ppf.Factor, pf.Factor, nf.Factor, nnf.Factor, t, ppt, pt, nt, nnt);
			else
			{
				SphereEffectElement element = calc[name] as SphereEffectElement;
				if (element != null) copy.Factor = element.Factor;
			}

			return copy;
		}
	}
}
