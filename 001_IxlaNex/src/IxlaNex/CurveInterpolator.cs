using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now. Points bound by a reference are
	/// not blended either.
	/// </summary>
	public class CurveInterpolator
	{
		public static CurveElement Between(CurveElement a, CurveElement b, float t, ExpressionLib.Calculator calc, string name, ReferenceManager referenceManager)
		{
			CurveElement copy = (CurveElement)a.Copy();
			CurveElement current = calc == null ? null : calc[name] as CurveElement;

			if ((calc == null || calc.IsExpressionFree(name + ".Brush")) && (referenceManager == null || current == null || referenceManager.GetReference(current, "Brush") == null)) copy.Brush = Interpolator.BetweenBrush(a.Brush, b.Brush, t);
			else
			{
				CurveElement element = calc[name] as CurveElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if ((calc == null || calc.IsExpressionFree(name + ".Points")) && (referenceManager == null || current == null || referenceManager.GetReference(current, "Points") == null)) copy.Points = Interpolator.BetweenPointCollection(a.Points, b.Points, t);
			else
			{
				CurveElement element = calc[name] as CurveElement;
				if (element != null) copy.Points = element.Points;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static CurveElement Between(CurveElement ppf, CurveElement pf, CurveElement nf, CurveElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name, ReferenceManager referenceManager)
		{
			CurveElement copy = (CurveElement)pf.Copy();
			CurveElement current = calc == null ? null : calc[name] as CurveElement;

			if ((calc == null || calc.IsExpressionFree(name + ".Brush")) && (referenceManager == null || current == null || referenceManager.GetReference(current, "Brush") == null)) copy.Brush = Interpolator.BetweenBrush(ppf.Brush, pf.Brush, nf.Brush, nnf.Brush, t, ppt, pt, nt, nnt);
			else
			{
				CurveElement element = calc[name] as CurveElement;
				if (element != null) copy.Brush = element.Brush;
			}

			if ((calc == null || calc.IsExpressionFree(name + ".Points")) && (referenceManager == null || current == null || referenceManager.GetReference(current, "Points") == null)) copy.Points = Interpolator.BetweenPointCollection(ppf.Points, pf.Points, nf.Points, nnf.Points, t, ppt, pt, nt, nnt);
			else
			{
				CurveElement element = calc[name] as CurveElement;
				if (element != null) copy.Points = element.Points;
			}

			return copy;
		}
	}
}
