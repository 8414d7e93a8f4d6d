using System.Drawing; 

namespace IxlaNex
{
 internal class Utils
 {
  /// <summary>
  /// Each channel moves halfway to 255 while alpha is kept; (100,0,200) becomes (177,127,227).
  /// </summary>
  public static Color GetLighterColor(Color orig)
  {
   return Color.FromArgb(
    orig.A,
    (orig.R + 255)/2,
    (orig.G + 255)/2,
    (orig.B + 255)/2);
  }

  public static string GetColorString(Color c)
  {
   return "" + c.R + "," + c.G + "," + c.B;
  }

  public static int NormalToPixel(float norm, int width)
  {
   if (width == 0)
    return 0;

   return (int)(norm * width);
  }

  public static int NormalToHeight(float norm, int height)
  {
   if (height == 0)
    return 0;

   return (int)(norm * height);
  }

  public static float PixelToNormal(int pixel, int width)
  {
   if (width == 0)
    return 0;

   return ((float)pixel / width);
  }

       

  public static RectangleF ComputeRenderRect(int width, int height, int availWidth, int availHeight)
  {	  
	  // Shrinking by one keeps a 1-pixel margin, so the right or bottom edge of a shape is not
	  // clipped.
	  availWidth--;
	  availHeight--;

   RectangleF rNew = new RectangleF(0,0,
							availWidth,
                            availWidth * (float)height / (float)width);
	  // Fit by width first; if that is too tall, fit by height instead.
	  if (rNew.Width > availWidth || rNew.Height > availHeight)
	      rNew = new RectangleF(0,0,
							availHeight * (float)width / (float)height,
							availHeight);
	
		// The + 1 adds the removed pixel back so the rectangle is centred in the full area.
		rNew.X = 0.5f * (availWidth + 1 - rNew.Width);
      rNew.Y = 0.5f * (availHeight + 1 - rNew.Height);
	  
	   
	  return rNew;
  }
 
 }
}
