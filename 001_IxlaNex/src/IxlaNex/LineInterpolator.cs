/*
 * Tweens a line element from two keys, or through four keys with LazyCatmull. The pen, start point
 * and end point are handled separately. Each one is interpolated when calc is null or
 * IsExpressionFree is true for name plus ".Pen", ".FromPoint" or ".ToPoint". Otherwise it is taken
 * from the element calc holds under name.
 */
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class LineInterpolator
	{
		/// <summary>
		/// Starts from a new LineElement, so a property routed to the calculator keeps a fresh
		/// element's value if calc[name] is not a LineElement. Points move as a + (b - a) * t, so
		/// (0,0) to (10,0) at t = 0.3 gives (3,0).
		/// </summary>
		public static LineElement Between(LineElement a, LineElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			LineElement copy = new LineElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(a.Pen, b.Pen, t);
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".FromPoint")) copy.FromPoint = Vecmath.Add(a.FromPoint, Vecmath.Multiply(Vecmath.Subtract(b.FromPoint, a.FromPoint), t));
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.FromPoint = element.FromPoint;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".ToPoint")) copy.ToPoint = Vecmath.Add(a.ToPoint, Vecmath.Multiply(Vecmath.Subtract(b.ToPoint, a.ToPoint), t));
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.ToPoint = element.ToPoint;
			}
			
			return copy;
		}

		public static LineElement Between(LineElement ppf, LineElement pf, LineElement nf, LineElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			LineElement copy = new LineElement();
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(ppf.Pen, pf.Pen, nf.Pen, nnf.Pen, t, ppt, pt, nt, nnt);
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".FromPoint")) copy.FromPoint =  Vecmath.LazyCatmull(ppf.FromPoint, pf.FromPoint, nf.FromPoint, nnf.FromPoint, t, ppt, pt, nt, nnt);
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.FromPoint = element.FromPoint;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".ToPoint")) copy.ToPoint = Vecmath.LazyCatmull(ppf.ToPoint, pf.ToPoint, nf.ToPoint, nnf.ToPoint, t, ppt, pt, nt, nnt);
			else
			{
				LineElement element = calc[name] as LineElement;
				if (element != null) copy.ToPoint = element.ToPoint;
			}
			
			return copy;
		}
	}
}
