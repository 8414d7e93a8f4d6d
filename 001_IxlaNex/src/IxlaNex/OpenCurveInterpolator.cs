/*
 * Tweens an open curve's pen and point list from two keys, or through four keys with times t0 to
 * t3. A property whose name plus ".Pen" or ".Points" is not expression-free in calc is instead
 * read from calc's element under name.
 */
using System.Drawing;

namespace IxlaNex
{
	public class OpenCurveInterpolator
	{
		public static OpenCurveElement Between(OpenCurveElement prevFrame, OpenCurveElement nextFrame, float t, ExpressionLib.Calculator calc, string name)
		{
			// Starts from a copy of the previous key. Any property not set below, or whose
			// calculator entry is not an OpenCurveElement, therefore keeps the previous key's
			// value.
			OpenCurveElement copy = prevFrame.Copy() as OpenCurveElement;
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(prevFrame.Pen, nextFrame.Pen, t);
			else
			{
				OpenCurveElement element = calc[name] as OpenCurveElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			// Point lists of different lengths are not blended; the previous key's list object is
			// kept.
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevFrame.Points, nextFrame.Points, t);
			else
			{
				OpenCurveElement element = calc[name] as OpenCurveElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}

		public static OpenCurveElement Between(OpenCurveElement prevPrevFrame, OpenCurveElement prevFrame, OpenCurveElement nextFrame, OpenCurveElement nextNextFrame, float t, float t0, float t1, float t2, float t3, ExpressionLib.Calculator calc, string name)
		{
			OpenCurveElement copy = prevFrame.Copy() as OpenCurveElement;
			
			if (calc == null || calc.IsExpressionFree(name + ".Pen")) copy.Pen = Interpolator.BetweenPen(prevPrevFrame.Pen, prevFrame.Pen, nextFrame.Pen, nextNextFrame.Pen, t, t0, t1, t2, t3);
			else
			{
				OpenCurveElement element = calc[name] as OpenCurveElement;
				if (element != null) copy.Pen = element.Pen;
			}
			
			if (calc == null || calc.IsExpressionFree(name + ".Points")) copy.Points = Interpolator.BetweenPointCollection(prevPrevFrame.Points, prevFrame.Points, nextFrame.Points, nextNextFrame.Points, t, t0, t1, t2, t3);
			else
			{
				OpenCurveElement element = calc[name] as OpenCurveElement;
				if (element != null) copy.Points = element.Points;
			}
			
			return copy;
		}
	}
}
