/*
 * Draws and drives a vertical scrollbar whose thumb is three times as long as the bar is wide and
 * slides along the bar's height. Draw, HitScrollTest and Scroll each recompute the same thumb
 * geometry from rect, the value and the range, so they must change together.
 */
namespace Pririnia {
	public class SubHScrollbar {
		public static void Draw(Pririnia pririnia, System.Drawing.Graphics g, System.Drawing.RectangleF rect, float val, int minValue, int maxValue, bool scrolling) {
			g.FillRectangle(pririnia.ScrollbarBackground, rect);
			PririniaDrawing.DrawAbsoluteBorder(pririnia, g, pririnia.ScrollbarBorderPen, rect.X, rect.Y, rect.Width, rect.Height);
			if(maxValue-minValue > 0) {
				// For a rect 8 wide and 100 high, the thumb is 24 long with 76 pixels of travel. A
				// val of 3 in 0..6 gives valRel 0.5, placing the thumb top 38 below rect.Y.
				// Without a positive range only the empty track is drawn.
				int   range  = maxValue-minValue;
				// The thumb position is val's fraction of the range, measured from minValue.
				float valRel = ((float)val-minValue)/((float)range);
				float height = rect.Width*3;
				if(scrolling) {
					g.FillRectangle(pririnia.ButtonSelectedBrush, rect.X, rect.Y + (rect.Height-height)*valRel, rect.Width, height);
				} else {
					g.FillRectangle(pririnia.ButtonBackground, rect.X, rect.Y + (rect.Height-height)*valRel, rect.Width, height);
				}
				PririniaDrawing.DrawAbsoluteBorder(pririnia, g, System.Drawing.Pens.Black, rect.X, rect.Y + (rect.Height-height)*valRel, rect.Width, height);
			}
		}

		public static bool HitScrollTest(System.Drawing.RectangleF rect, float val, int minValue, int maxValue, float x, float y) {
			if(maxValue-minValue > 0) {
				int   range  = maxValue-minValue;
				float valRel = ((float)val-minValue)/((float)range);
				float height = rect.Width*3;
				System.Drawing.RectangleF scrollRect = new System.Drawing.RectangleF(rect.X, rect.Y + (rect.Height-height)*valRel, rect.Width, height);
				// Points on the thumb's edges count as hits, and a range of zero or less never
				// hits.
				if(x >= scrollRect.X && y >= scrollRect.Y && x <= scrollRect.X+scrollRect.Width && y <= scrollRect.Y+scrollRect.Height) {
					return true;
				}
				return false;
			}
			return false;
		}

		public static float Scroll(Pririnia pririnia, System.Drawing.RectangleF rect, float oldValue, int minValue, int maxValue, System.Drawing.PointF scrollDownPos, System.Drawing.PointF scrollingPos) {
			int   range          = maxValue-minValue;
			float height         = rect.Width*3;
			// Drag distance maps to value through the travel length. Dragging 19 of 76 pixels over
			// a range of 6 adds 1.5 to oldValue before clamping.
			float startY         = scrollingPos.Y-scrollDownPos.Y;
			float effectiveStart = (startY)/(rect.Height-height);
			float nextVal        = oldValue  + effectiveStart*range;
			if(nextVal < minValue) nextVal = minValue;
			if(nextVal > maxValue) nextVal = maxValue;
			return nextVal;
		}
	}
}
