using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// Starts from a copy of the earlier key frame and blends each property that no formula drives;
	/// a driven property takes the value the element has now.
	/// </summary>
	public class ImageInterpolator
	{
		public static ImageElement Between(ImageElement a, ImageElement b, float t, ExpressionLib.Calculator calc, string name)
		{
			ImageElement copy = (ImageElement)a.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".X")) copy.X = a.X + (b.X - a.X) * t;
			else
			{
				ImageElement element = calc[name] as ImageElement;
				if (element != null) copy.X = element.X;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Y")) copy.Y = a.Y + (b.Y - a.Y) * t;
			else
			{
				ImageElement element = calc[name] as ImageElement;
				if (element != null) copy.Y = element.Y;
			}

			return copy;
		}

		/// <summary>
		/// Curve variant through four key frames and their times.
		/// </summary>
		public static ImageElement Between(ImageElement ppf, ImageElement pf, ImageElement nf, ImageElement nnf, float t, float ppt, float pt, float nt, float nnt, ExpressionLib.Calculator calc, string name)
		{
			ImageElement copy = (ImageElement)pf.Copy();

			if (calc == null || calc.IsExpressionFree(name + ".X")) copy.X = Vecmath.LazyCatmull(ppf.X, pf.X, nf.X, nnf.X, t, ppt, pt, nt, nnt);
			else
			{
				ImageElement element = calc[name] as ImageElement;
				if (element != null) copy.X = element.X;
			}

			if (calc == null || calc.IsExpressionFree(name + ".Y")) copy.Y = Vecmath.LazyCatmull(ppf.Y, pf.Y, nf.Y, nnf.Y, t, ppt, pt, nt, nnt);
			else
			{
				ImageElement element = calc[name] as ImageElement;
				if (element != null) copy.Y = element.Y;
			}

			return copy;
		}
	}
}
