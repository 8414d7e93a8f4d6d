/*
 * Blends two or four keyframe states of a drawing element into the state at parameter t, either
 * linearly or through four keys with Vecmath.LazyCatmull. The element-level Between methods test
 * both (or all four) inputs against a fixed list of element types. A matching set goes to a
 * per-type interpolator along with the calculator and element name. If nothing matches, the result
 * snaps to a copy of one key. The per-type interpolators call back into the helpers here for
 * colors, sizes, pens, brushes, point lists and rectangles. None of these methods keep state; each
 * builds its result from its arguments, except where an input brush or point list is handed back
 * unchanged.
 */
using System;
using IxlaNex;
using System.Drawing;
using SvenLib;

namespace IxlaNex
{
	public class Interpolator
	{
		/// <summary>
		/// Tests by type only, so any implementer of ICurve or IRectangle, a LineElement, or either
		/// effect element gets true, subclasses included; every other variable gets false.
		/// </summary>
		public static bool CanInterpolate(IVariable var)
		{
			// Can interpolate shapes
			if (var is ICurve) return true;
			if (var is LineElement) return true;
			if (var is IRectangle) return true;
			
			if (var is SwirlEffectElement) return true;
			if (var is SphereEffectElement) return true;
			
			return false;
		}
		
		/// <summary>
		/// Two-key form, where t = 0 stands for a and t = 1 for b. a and b must be the same listed
		/// element type for a per-type interpolator to run. The checks run top to bottom and the
		/// first matching pair wins. Only the curve interpolator receives referenceManager.
		/// </summary>
		public static IVariable Between(IVariable a, IVariable b, float t, ExpressionLib.Calculator calc, string name, ReferenceManager referenceManager)
		{
			if (a is CurveElement && b is CurveElement)
				return CurveInterpolator.Between((CurveElement)a, (CurveElement)b, t, calc, name, referenceManager);
			if (a is CurveBorderElement && b is CurveBorderElement)
				return CurveBorderInterpolator.Between((CurveBorderElement)a, (CurveBorderElement)b, t, calc, name);
			if (a is PolygonElement && b is PolygonElement)
				return PolygonInterpolator.Between((PolygonElement)a, (PolygonElement)b, t, calc, name);
			if (a is PolygonBorderElement && b is PolygonBorderElement)
				return PolygonBorderInterpolator.Between((PolygonBorderElement)a, (PolygonBorderElement)b, t, calc, name);

			if (a is LineElement && b is LineElement)
				return LineInterpolator.Between((LineElement)a, (LineElement)b, t, calc, name);

			if (a is EllipseElement && b is EllipseElement)
				return EllipseInterpolator.Between((EllipseElement)a, (EllipseElement)b, t, calc, name);
			if (a is EllipseBorderElement && b is EllipseBorderElement)
				return EllipseBorderInterpolator.Between((EllipseBorderElement)a, (EllipseBorderElement)b, t, calc, name);
			
			if (a is RectangleElement && b is RectangleElement)
				return RectangleInterpolator.Between((RectangleElement)a, (RectangleElement)b, t, calc, name);
			if (a is RectangleBorderElement && b is RectangleBorderElement)
				return RectangleBorderInterpolator.Between((RectangleBorderElement)a, (RectangleBorderElement)b, t, calc, name);

			if (a is TextElement && b is TextElement)
				return TextInterpolator.Between((TextElement)a, (TextElement)b, t, calc, name);
			if (a is TextBorderElement && b is TextBorderElement)
				return TextBorderInterpolator.Between((TextBorderElement)a, (TextBorderElement)b, t, calc, name);
				
			if (a is RoundRectangleElement && b is RoundRectangleElement)
				return RoundRectangleInterpolator.Between((RoundRectangleElement)a, (RoundRectangleElement)b, t, calc, name);
			if (a is RoundRectangleBorderElement && b is RoundRectangleBorderElement)
				return RoundRectangleBorderInterpolator.Between((RoundRectangleBorderElement)a, (RoundRectangleBorderElement)b, t, calc, name);
				
			if (a is ImageElement && b is ImageElement)
				return ImageInterpolator.Between((ImageElement)a, (ImageElement)b, t, calc, name);
				
			if (a is RepeatElement && b is RepeatElement)
				return RepeatInterpolator.Between((RepeatElement)a, (RepeatElement)b, t, calc, name);

			if (a is OpenCurveElement && b is OpenCurveElement)
				return OpenCurveInterpolator.Between((OpenCurveElement)a, (OpenCurveElement)b, t, calc, name);

			if (a is StrokeElement && b is StrokeElement)
				return StrokeInterpolator.Between((StrokeElement)a, (StrokeElement)b, t, calc, name);
			
			if (a is SwirlEffectElement && b is SwirlEffectElement)
				return SwirlEffectInterpolator.Between((SwirlEffectElement)a, (SwirlEffectElement)b, t, calc, name); 			
			
			// Any pair not caught by this last check, including a mismatched pair such as a line
			// and an ellipse, is not blended. The result stays a copy of a until t reaches 1 and
			// becomes a copy of b from then on, so t = 0.99 still yields a's copy.
			if (a is SphereEffectElement && b is SphereEffectElement)
				return SphereEffectInterpolator.Between((SphereEffectElement)a, (SphereEffectElement)b, t, calc, name); 			
				// Non interpolatable

			if (t >= 1) return b.Copy();
			else return a.Copy();
		}
		
		/// <summary>
		/// Four-key form: fa precedes a, nb follows b, and fat, at, bt and nbt are those keys'
		/// times, passed on with t. All four keys must share a type. A single odd key, such as a
		/// rectangle before three ellipses, sends the whole set to the fallback below. That
		/// fallback ignores the key times, copying a below t = 1 and b from t = 1 on.
		/// </summary>
		public static IVariable Between(IVariable fa, IVariable a, IVariable b, IVariable nb, float t, float fat, float at, float bt, float nbt, ExpressionLib.Calculator calc, string name, ReferenceManager referenceManager)
		{
			if (fa is CurveElement && a is CurveElement && b is CurveElement && nb is CurveElement)
				return CurveInterpolator.Between((CurveElement)fa, (CurveElement)a, (CurveElement)b, (CurveElement)nb, t, fat, at, bt, nbt, calc, name, referenceManager);
			if (fa is CurveBorderElement && a is CurveBorderElement && b is CurveBorderElement && nb is CurveBorderElement)
				return CurveBorderInterpolator.Between((CurveBorderElement)fa, (CurveBorderElement)a, (CurveBorderElement)b, (CurveBorderElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is PolygonElement && a is PolygonElement && b is PolygonElement && nb is PolygonElement)
				return PolygonInterpolator.Between((PolygonElement)fa, (PolygonElement)a, (PolygonElement)b, (PolygonElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is PolygonBorderElement && a is PolygonBorderElement && b is PolygonBorderElement && nb is PolygonBorderElement)
				return PolygonBorderInterpolator.Between((PolygonBorderElement)fa, (PolygonBorderElement)a, (PolygonBorderElement)b, (PolygonBorderElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is LineElement && a is LineElement && b is LineElement && nb is LineElement)
				return LineInterpolator.Between((LineElement)fa, (LineElement)a, (LineElement)b, (LineElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is EllipseElement && a is EllipseElement && b is EllipseElement && nb is EllipseElement)
				return EllipseInterpolator.Between((EllipseElement)fa, (EllipseElement)a, (EllipseElement)b, (EllipseElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is EllipseBorderElement && a is EllipseBorderElement && b is EllipseBorderElement && nb is EllipseBorderElement)
				return EllipseBorderInterpolator.Between((EllipseBorderElement)fa, (EllipseBorderElement)a, (EllipseBorderElement)b, (EllipseBorderElement)nb, t, fat, at, bt, nbt, calc, name);
			
			if (fa is RectangleElement && a is RectangleElement && b is RectangleElement && nb is RectangleElement)
				return RectangleInterpolator.Between((RectangleElement)fa, (RectangleElement)a, (RectangleElement)b, (RectangleElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is RectangleBorderElement && a is RectangleBorderElement && b is RectangleBorderElement && nb is RectangleBorderElement)
				return RectangleBorderInterpolator.Between((RectangleBorderElement)fa, (RectangleBorderElement)a, (RectangleBorderElement)b, (RectangleBorderElement)nb, t, fat, at, bt, nbt, calc, name);
			
			if (fa is TextElement && a is TextElement && b is TextElement && nb is TextElement)
				return TextInterpolator.Between((TextElement)fa, (TextElement)a, (TextElement)b, (TextElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is TextBorderElement && a is TextBorderElement && b is TextBorderElement && nb is TextBorderElement)
				return TextBorderInterpolator.Between((TextBorderElement)fa, (TextBorderElement)a, (TextBorderElement)b, (TextBorderElement)nb, t, fat, at, bt, nbt, calc, name);
				
			if (fa is RoundRectangleElement && a is RoundRectangleElement && b is RoundRectangleElement && nb is RoundRectangleElement)
				return RoundRectangleInterpolator.Between((RoundRectangleElement)fa, (RoundRectangleElement)a, (RoundRectangleElement)b, (RoundRectangleElement)nb, t, fat, at, bt, nbt, calc, name);
			if (fa is RoundRectangleBorderElement && a is RoundRectangleBorderElement && b is RoundRectangleBorderElement && nb is RoundRectangleBorderElement)
				return RoundRectangleBorderInterpolator.Between((RoundRectangleBorderElement)fa, (RoundRectangleBorderElement)a, (RoundRectangleBorderElement)b, (RoundRectangleBorderElement)nb, t, fat, at, bt, nbt, calc, name);
				
			if (fa is ImageElement && a is ImageElement && b is ImageElement && nb is ImageElement)
				return ImageInterpolator.Between((ImageElement)fa, (ImageElement)a, (ImageElement)b, (ImageElement)nb, t, fat, at, bt, nbt, calc, name);
				
			if (fa is RepeatElement && a is RepeatElement && b is RepeatElement && nb is RepeatElement)
				return RepeatInterpolator.Between((RepeatElement)fa, (RepeatElement)a, (RepeatElement)b, (RepeatElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is OpenCurveElement && a is OpenCurveElement && b is OpenCurveElement && nb is OpenCurveElement)
				return OpenCurveInterpolator.Between((OpenCurveElement)fa, (OpenCurveElement)a, (OpenCurveElement)b, (OpenCurveElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is StrokeElement && a is StrokeElement && b is StrokeElement && nb is StrokeElement)
				return StrokeInterpolator.Between((StrokeElement)fa, (StrokeElement)a, (StrokeElement)b, (StrokeElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is SwirlEffectElement && a is SwirlEffectElement && b is SwirlEffectElement && nb is SwirlEffectElement)
				return SwirlEffectInterpolator.Between((SwirlEffectElement)fa, (SwirlEffectElement)a, (SwirlEffectElement)b, (SwirlEffectElement)nb, t, fat, at, bt, nbt, calc, name);

			if (fa is SphereEffectElement && a is SphereEffectElement && b is SphereEffectElement && nb is SphereEffectElement)
				return SphereEffectInterpolator.Between((SphereEffectElement)fa, (SphereEffectElement)a, (SphereEffectElement)b, (SphereEffectElement)nb, t, fat, at, bt, nbt, calc, name);
			
			// Non-interpolatable
			if (t >= 1) return b.Copy();
			else return a.Copy();
		}
		
		/// <summary>
		/// Each of the four channels is scaled from 0..255 into 0..1, blended, clamped, then scaled
		/// back. Example: alpha 255 to 0 at t = 0.5 gives 1 + (0 - 1) * 0.5 = 0.5, and 255 * 0.5 =
		/// 127.5, which becomes 127.
		/// </summary>
		public static Color BetweenColor(Color ca, Color cb, float t)
		{
			float alphaa = (float)ca.A / 255.0f;
			float reda = (float)ca.R / 255.0f;
			float greena = (float)ca.G / 255.0f;
			float bluea = (float)ca.B / 255.0f;
			
			float alphab = (float)cb.A / 255.0f;
			float redb = (float)cb.R / 255.0f;
			float greenb = (float)cb.G / 255.0f;
			float blueb = (float)cb.B / 255.0f;
			
			float alphanew = alphaa + (alphab - alphaa) * t;
			float rednew = reda + (redb - reda) * t;
			float greennew = greena + (greenb - greena) * t;
			float bluenew = bluea + (blueb - bluea)	* t;
			
			// The clamp keeps Color.FromArgb within the 0..255 it accepts when t lies outside
			// 0..1; red 0 to 255 at t = 1.5 would give 1.5 before clamping.
			alphanew = (alphanew > 1) ? 1 : ((alphanew < 0) ? 0 : alphanew);
			rednew = (rednew > 1) ? 1 : ((rednew < 0) ? 0 : rednew);
			greennew = (greennew > 1) ? 1 : ((greennew < 0) ? 0 : greennew);
			bluenew = (bluenew > 1) ? 1 : ((bluenew < 0) ? 0 : bluenew);

			// The int cast truncates, so a channel can land one step below the rounded value.
			return Color.FromArgb((int)(255 * alphanew), (int)(255 * rednew), (int)(255 * greennew), (int)(255 * bluenew));
		}
		
		/// <summary>
		/// Each channel of the four colors runs through Vecmath.LazyCatmull as its own scalar
		/// curve, all sharing t and the four key times.
		/// </summary>
		public static Color BetweenColor(Color ppc, Color pc, Color nc, Color nnc, float t, float ppt, float pt, float nt, float nnt)
		{
			float alppc = (float)ppc.A / 255.0f;
			float alpc = (float)pc.A / 255.0f;
			float alnc = (float)nc.A / 255.0f;
			float alnnc = (float)nnc.A / 255.0f;
			
			float redppc = (float)ppc.R / 255.0f;
			float redpc = (float)pc.R / 255.0f;
			float rednc = (float)nc.R / 255.0f;
			float rednnc = (float)nnc.R / 255.0f;
			
			float greenppc = (float)ppc.G / 255.0f;
			float greenpc = (float)pc.G / 255.0f;
			float greennc = (float)nc.G / 255.0f;
			float greennnc = (float)nnc.G / 255.0f;
			
			float blueppc = (float)ppc.B / 255.0f;
			float bluepc = (float)pc.B / 255.0f;
			float bluenc = (float)nc.B / 255.0f;
			float bluennc = (float)nnc.B / 255.0f;
			
			float alphanew = Vecmath.LazyCatmull(alppc, alpc, alnc, alnnc, t, ppt, pt, nt, nnt);
			float rednew = Vecmath.LazyCatmull(redppc, redpc, rednc, rednnc, t, ppt, pt, nt, nnt);
			float greennew = Vecmath.LazyCatmull(greenppc, greenpc, greennc, greennnc, t, ppt, pt, nt, nnt);
			float bluenew = Vecmath.LazyCatmull(blueppc, bluepc, bluenc, bluennc, t, ppt, pt, nt, nnt);
			
			// Clamped as in the two-color form, since nothing in this method bounds LazyCatmull's
			// output to 0..1.
			alphanew = (alphanew > 1) ? 1 : ((alphanew < 0) ? 0 : alphanew);
			rednew = (rednew > 1) ? 1 : ((rednew < 0) ? 0 : rednew);
			greennew = (greennew > 1) ? 1 : ((greennew < 0) ? 0 : greennew);
			bluenew = (bluenew > 1) ? 1 : ((bluenew < 0) ? 0 : bluenew);

			return Color.FromArgb((int)(255 * alphanew), (int)(255 * rednew), (int)(255 * greennew), (int)(255 * bluenew));
		}
		
		/// <summary>
		/// Blends only when a and b share a sign, with zero counted as positive. Example: 2 to 6 at
		/// t = 0.25 gives 2 + 4 * 0.25 = 3. With -1 and 3 there is no blend: a is held until t
		/// reaches 1 and then b is returned.
		/// </summary>
		public static float BetweenSize(float a, float b, float t)
		{
			float getval = a;
			
			if (((a < 0) ? -1 : 1) == ((b < 0) ? -1 : 1))
			{
				getval = a + (b - a) * t;
			}
			else
			{
				if (t >= 1) getval = b;
			}
			
			return getval;
		}
		
		/// <summary>
		/// Uses LazyCatmull only when all four values share a sign (zero counts as positive),
		/// checked pair by pair along the chain. One sign change anywhere, even in ppf or nnf,
		/// holds pf until t reaches 1 and then returns nf.
		/// </summary>
		public static float BetweenSize(float ppf, float pf, float nf, float nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			float getval = pf;
			
			if (((ppf < 0) ? -1 : 1) == ((pf < 0) ? -1 : 1)
				&& ((pf < 0) ? -1 : 1) == ((nf < 0) ? -1 : 1)
				&& ((nf < 0) ? -1 : 1) == ((nnf < 0) ? -1 : 1))
			{
				getval = Vecmath.LazyCatmull(ppf, pf, nf, nnf, t, ppt, pt, nt, nnt);
			}
			else
			{
				if (t >= 1) getval = nf;
			}
			
			return getval;
		}
		
		/// <summary>
		/// Builds a new Pen from only the blended color and width; no other setting of a or b is
		/// passed to it.
		/// </summary>
		public static Pen BetweenPen(Pen a, Pen b, float t)
		{
			Color newcolor = Interpolator.BetweenColor(a.Color, b.Color, t);
			float newsize =  Interpolator.BetweenSize(a.Width, b.Width, t);
			
			return new Pen(newcolor, newsize);
		}
		
		/// <summary>
		/// Color and width come from the four-key helpers, so the width holds or jumps whenever the
		/// four widths do not share a sign.
		/// </summary>
		public static Pen BetweenPen(Pen ppf, Pen pf, Pen nf, Pen nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			Color newcolor = Interpolator.BetweenColor(ppf.Color, pf.Color, nf.Color, nnf.Color, t, ppt, pt, nt, nnt);
			float newsize =  Interpolator.BetweenSize(ppf.Width, pf.Width, nf.Width, nnf.Width, t, ppt, pt, nt, nnt);
			
			return new Pen(newcolor, newsize);
		}
		
		/// <summary>
		/// Only solid-to-solid pairs yield a new blended brush. Any other pairing returns one of
		/// the input brush objects itself, a until t reaches 1 and b from then on, so the caller
		/// shares that instance.
		/// </summary>
		public static QuarinoBrush BetweenBrush(QuarinoBrush a, QuarinoBrush b, float t)
		{
			if (a is QuarinoSolidBrush && b is QuarinoSolidBrush)
			{
				return BetweenSolidBrush((QuarinoSolidBrush)a, (QuarinoSolidBrush)b, t);
			}
			if (t >= 1) return b;
			else return a;
		}
		
		/// <summary>
		/// All four must be solid brushes to blend. Otherwise the pf object is returned before t =
		/// 1 and the nf object from then on.
		/// </summary>
		public static QuarinoBrush BetweenBrush(QuarinoBrush ppf, QuarinoBrush pf, QuarinoBrush nf, QuarinoBrush nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			if (ppf is QuarinoSolidBrush && pf is QuarinoSolidBrush && nf is QuarinoSolidBrush && nnf is QuarinoSolidBrush)
			{
				return BetweenSolidBrush((QuarinoSolidBrush)ppf, (QuarinoSolidBrush)pf, (QuarinoSolidBrush)nf, (QuarinoSolidBrush)nnf, t, ppt, pt, nt, nnt);
			}
			if (t >= 1) return nf;
			else return pf;
		}
		
		public static QuarinoSolidBrush BetweenSolidBrush(QuarinoSolidBrush a, QuarinoSolidBrush b, float t)
		{
			QuarinoSolidBrush newbrush = new QuarinoSolidBrush(BetweenColor(a.Color, b.Color, t));
			
			return newbrush;
		}
		
		/// <summary>
		/// Wraps the four-key color blend in a new solid brush; the two-key overload above does the
		/// same with the linear blend.
		/// </summary>
		public static QuarinoSolidBrush BetweenSolidBrush(QuarinoSolidBrush ppf, QuarinoSolidBrush pf, QuarinoSolidBrush nf, QuarinoSolidBrush nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			QuarinoSolidBrush newbrush = new QuarinoSolidBrush(BetweenColor(ppf.Color, pf.Color, nf.Color, nnf.Color, t, ppt, pt, nt, nnt));
			
			return newbrush;
		}
		
		/// <summary>
		/// Pairs points by index. When the counts differ, nothing is blended and a itself is
		/// returned, so adding or removing points between keys holds a's shape for the whole span.
		/// Example: (0,0) to (10,4) at t = 0.5 gives (5,2).
		/// </summary>
		public static PointCollection BetweenPointCollection(PointCollection a, PointCollection b, float t)
		{
			if (a.Count != b.Count)
			{
				return a;
			}
			
			int cnt = a.Count;
			
			// PointF is a struct, so the fresh array holds (0,0) entries whose X and Y are then
			// set in place.
			PointF[] np = new PointF[cnt];
			
			for (int i = 0; i < cnt; i++)
			{
				np[i].X = a[i].X + (b[i].X - a[i].X) * t;
				np[i].Y = a[i].Y + (b[i].Y - a[i].Y) * t;
			}
			
			return new PointCollection(np);
		}
		
		/// <summary>
		/// The three flags are true where neighboring lists have equal counts. Any neighbor whose
		/// count differs from the inner pair is rebuilt by mirroring across that pair, so the
		/// four-key step always gets four lists of the same length.
		/// </summary>
		public static PointCollection BetweenPointCollection(PointCollection ppf, PointCollection pf, PointCollection nf, PointCollection nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			bool diffppf = ppf.Count == pf.Count;
			bool diffnf = pf.Count == nf.Count;
			bool diffnnf = nf.Count == nnf.Count;
			
			// The inner pair differ in count: pf is held for the whole span, even at t >= 1.
			if (!diffnf) return pf;
			
			// Handle Different Points amount
			if (!diffppf && diffnf && !diffnnf)
			{
				// Both outer lists differ, so this falls back to the linear blend of pf and nf,
				// ignoring the key times.
				return BetweenPointCollection(pf, nf, t);
			}
			
			// Only nnf differs, so it is replaced by stepping past nf by the pf-to-nf offset.
			// Example: pf (0,0) and nf (4,2) give nnf (8,4).
			if (diffppf && diffnf && !diffnnf)
			{
				int cnt = pf.Count;
				PointF[] newnnf = new PointF[cnt];
				for (int i = 0; i < cnt; i++)
				{
					newnnf[i] = Vecmath.Add(nf[i], Vecmath.Subtract(nf[i], pf[i]));
				}
				nnf = new PointCollection(newnnf);
			}
			
			// Only ppf differs, so it is replaced by stepping back from pf by the same offset. pf
			// (0,0) and nf (4,2) give ppf (-4,-2).
			if (!diffppf && diffnf && diffnnf)
			{
				int cnt = pf.Count;
				PointF[] newppf = new PointF[cnt];
				for (int i = 0; i < cnt; i++)
				{
					newppf[i] = Vecmath.Add(pf[i], Vecmath.Subtract(pf[i], nf[i]));
				}
				ppf = new PointCollection(newppf);
			}
				
			// Every path that reaches here leaves all four lists with pf's count, so indexing them
			// with the same i stays in range.
			int cn = pf.Count;
			
			PointF[] np = new PointF[cn];
			
			for (int i = 0; i < cn; i++)
			{
				np[i] = Vecmath.LazyCatmull(ppf[i], pf[i], nf[i], nnf[i], t, ppt, pt, nt, nnt);
			}
			
			return new PointCollection(np);
		}

		/// <summary>
		/// Blends the left, top, right and bottom edges, then rebuilds width and height from them.
		/// Example: (0,0,10,10) to (10,0,20,10) at t = 0.5 gives left 5 and right 10 + (30 - 10) *
		/// 0.5 = 20, so the result is (5,0,15,10).
		/// </summary>
		public static RectangleF BetweenRectangle(RectangleF a, RectangleF b, float t)
		{
			float ax1 = a.X;
			float ay1 = a.Y;
			float ax2 = ax1 + a.Width;
			float ay2 = ay1 + a.Height;
			
			float bx1 = b.X;
			float by1 = b.Y;
			float bx2 = bx1 + b.Width;
			float by2 = by1 + b.Height;
			
			float newx = ax1 + (bx1 - ax1) * t;
			float newy = ay1 + (by1 - ay1) * t;
			
			float newr = ax2 + (bx2 - ax2) * t;
			float newb = ay2 + (by2 - ay2) * t;
			
			return new RectangleF(newx, newy, newr - newx, newb - newy);
		}
		
		/// <summary>
		/// Each edge follows its own LazyCatmull curve across the four keys. Width and height are
		/// the edge differences, so they come out negative if the computed right or bottom edge
		/// falls before the left or top one.
		/// </summary>
		public static RectangleF BetweenRectangle(RectangleF ffp, RectangleF fp, RectangleF np, RectangleF nnp, float t, float ppt, float pt, float nt, float nnt)
		{
			float x1 = Vecmath.LazyCatmull(ffp.X, fp.X, np.X, nnp.X, t, ppt, pt, nt, nnt);
			float y1 = Vecmath.LazyCatmull(ffp.Y, fp.Y, np.Y, nnp.Y, t, ppt, pt, nt, nnt);
			float x2 = Vecmath.LazyCatmull(
				ffp.X + ffp.Width,
				fp.X + fp.Width,
				np.X + np.Width,
				nnp.X + nnp.Width,
				t, ppt, pt, nt, nnt);
			float y2 = Vecmath.LazyCatmull(
				ffp.Y + ffp.Height,
				fp.Y + fp.Height,
				np.Y + np.Height,
				nnp.Y + nnp.Height,
				t, ppt, pt, nt, nnt);
			
			return new RectangleF(x1, y1, x2 - x1, y2 - y1);
		}
	}
}
