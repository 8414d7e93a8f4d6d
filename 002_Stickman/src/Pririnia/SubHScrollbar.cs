/*
 * Static geometry and drawing for a vertical scroll thumb whose height is three times the track
 * width, moving down the track as the value goes from minValue to maxValue. Draw, HitScrollTest
 * and Scroll compute the thumb the same way, so they must change together; the caller keeps the
 * value and passes it to each.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ImageLib;
using IxlaNex;

namespace Pririnia
{
    public class SubHScrollbar
    {
        public static void Draw(Pririnia pririnia, Graphics g, RectangleF rect, float val, int minValue, int maxValue, bool scrolling)
        {
            g.FillRectangle(pririnia.ScrollbarBackground, rect);

            PririniaDrawing.DrawAbsoluteBorder(pririnia, g, pririnia.ScrollbarBorderPen, rect.X, rect.Y, rect.Width, rect.Height);

            // With an empty or inverted range only the track and its border are drawn.
            if (maxValue - minValue > 0)
            {
                // draw scrollbar
                int len = maxValue - minValue;
                // Thumb position as a fraction of the value range, measured from minValue.
                float indScrollbar = (val - minValue) / (float)len;
                // With a track 8 wide and 200 high the thumb is 24 high; value 50 in 0 to 100
                // gives fraction 0.5, so its top sits 0.5 × 176 = 88 below the track top.
                float scrollbarMag = rect.Width * 3;
                if (scrolling)
                    g.FillRectangle(pririnia.ButtonSelectedBrush, rect.X, rect.Y + (rect.Height - scrollbarMag) * indScrollbar, rect
                        .Width, scrollbarMag);
                else
                    g.FillRectangle(pririnia.ButtonBackground, rect.X, rect.Y + (rect.Height - scrollbarMag) * indScrollbar, rect.Width, scrollbarMag);

                PririniaDrawing.DrawAbsoluteBorder(pririnia, g, Pens.Black, rect.X, rect.Y + (rect.Height - scrollbarMag) * indScrollbar, rect.Width, scrollbarMag);
            }
        }

        public static bool HitScrollTest(RectangleF rect, float val, int minValue, int maxValue, float x, float y)
        {
            // Bounds are inclusive on all four edges; an empty range never hits.
            if (maxValue - minValue > 0)
            {
                int len = maxValue - minValue;
                float indScrollbar = (val - minValue) / (float)len;
                float scrollbarMag = rect.Width * 3;
                RectangleF rectScrollbarPos = new RectangleF(rect.X, rect.Y + (rect.Height - scrollbarMag) * indScrollbar, rect
                    .Width, scrollbarMag);
                if (x >= rectScrollbarPos.X && y >= rectScrollbarPos.Y && x <= rectScrollbarPos.X + rectScrollbarPos.Width && y <= rectScrollbarPos.Y + rectScrollbarPos.Height)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public static float Scroll(Pririnia pririnia, RectangleF rect, float oldValue, int minValue, int maxValue, PointF scrollDownPos, PointF scrollingPos)
        {
            int len = maxValue - minValue;
            float scrollbarMag = rect.Width * 3;
            // Drag distance over the free travel, scaled to the range: with a 200 track and 24
            // thumb, moving 44 pixels is 44/176 = 0.25, or 25 on a 0 to 100 range, added to the
            // value at press time.
            float add = (scrollingPos.Y - scrollDownPos.Y) / (rect.Height - scrollbarMag);
            add *= len;
            float val = oldValue + add;
            // The result is clamped to [minValue, maxValue].
            if (val < minValue)
            {
                return minValue;
            }
            else if (val > maxValue)
            {
                return maxValue;
            }
            else
            {
                return val;
            }
        }
    }
}
