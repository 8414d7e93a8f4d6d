using System.Drawing; 

namespace IxlaNex
{
 internal partial class Utils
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
 
   /// <summary>
  /// The colours the colour dialogs keep between calls (their CustomColors), shared by all tools.
  /// </summary>
  public static int[] CustomColors = new int[0];

  /// <summary>
  /// Numbers are read and written the same way on every machine: the invariant culture, so a
  /// decimal is always written with a point.
  /// </summary>
  public static void FixCulture()
  {
	  System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
  }

  /// <summary>
  /// The folder the program runs from; languages, packages and the signature lie below it.
  /// </summary>
  public static string StickmanFolder()
  {
	  return System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
  }

  /// <summary>
  /// Expands a short 8.3 path (with '~') to its long form; a path the system can't expand is
  /// returned as it is.
  /// </summary>
  public static string ConvertToLongFileName(string shortName)
  {
	  try
	  {
		  System.Text.StringBuilder longName = new System.Text.StringBuilder(1024);
		  if (GetLongPathName(shortName, longName, longName.Capacity) > 0) return longName.ToString();
	  }
	  catch (System.Exception) {}
	  return shortName;
  }

  [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  private static extern int GetLongPathName(string shortPath, System.Text.StringBuilder longPath, int bufferSize);

  public static bool IsAdministrator()
  {
	  try
	  {
		  System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
		  return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
	  }
	  catch (System.Exception)
	  {
		  return false;
	  }
  }

  /// <summary>
  /// Each channel moves halfway to 0 while alpha is kept, the counterpart of GetLighterColor.
  /// </summary>
  public static Color GetDarkerColor(Color orig)
  {
	  return Color.FromArgb(orig.A, orig.R / 2, orig.G / 2, orig.B / 2);
  }

  /// <summary>
  /// Black or white, whichever stands out on the given colour (text drawn on it).
  /// </summary>
  public static Color InvertColor(Color c)
  {
	  return (c.R * 299 + c.G * 587 + c.B * 114) / 1000 > 127 ? Color.Black : Color.White;
  }

  /// <summary>
  /// A name without the number that GenerateNewName appends: "ellipse12" gives "ellipse".
  /// </summary>
  public static string GetBaseName(string name)
  {
	  return name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
  }

  /// <summary>
  /// The number at the end of a name: "point12" gives "12".
  /// </summary>
  public static string GetIndex(string name)
  {
	  return name.Substring(GetBaseName(name).Length);
  }

  /// <summary>
  /// A variable name made from any text: letters, digits and '_' stay, the rest is dropped, and a
  /// name that would start with a digit or be empty gets a leading letter.
  /// </summary>
  public static string GetValidName(string name)
  {
	  System.Text.StringBuilder valid = new System.Text.StringBuilder();
	  foreach (char c in name == null ? "" : name)
		  if (char.IsLetterOrDigit(c) && c < 128 || c == '_') valid.Append(c);
	  if (valid.Length == 0 || char.IsDigit(valid[0])) valid.Insert(0, 'v');
	  return valid.ToString();
  }

  /// <summary>
  /// A variable name as a person reads it: "leftArmPoint" is shown as "Left Arm Point".
  /// </summary>
  public static string ToEasyName(string name)
  {
	  System.Text.StringBuilder easy = new System.Text.StringBuilder();
	  for (int i = 0; i < name.Length; i++)
	  {
		  if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1])) easy.Append(' ');
		  easy.Append(i == 0 ? char.ToUpper(name[i]) : name[i]);
	  }
	  return easy.ToString();
  }

  /// <summary>
  /// Whether a text matches a pattern in which '*' stands for any run of characters; the whole
  /// text must match ("*red*box" matches "my red big box").
  /// </summary>
  public static bool Matches(string text, string pattern)
  {
	  string[] parts = pattern.Split('*');
	  if (!text.StartsWith(parts[0])) return false;
	  int pos = parts[0].Length;
	  for (int i = 1; i < parts.Length; i++)
	  {
		  if (i == parts.Length - 1)
			  return text.Length - pos >= parts[i].Length && text.EndsWith(parts[i]);
		  int found = text.IndexOf(parts[i], pos);
		  if (found == -1) return false;
		  pos = found + parts[i].Length;
	  }
	  return pos == text.Length;
  }

  /// <summary>
  /// The size of a 'width' x 'height' frame scaled to fit inside the available area, keeping its
  /// proportions (the counterpart of ComputeRenderRect without the margin).
  /// </summary>
  public static SizeF ComputeOuterRenderRect(int width, int height, float availWidth, float availHeight)
  {
	  float scale = System.Math.Min(availWidth / width, availHeight / height);
	  return new SizeF(width * scale, height * scale);
  }

  public static SizeF TextBounds(string text, Font font)
  {
	  using (Bitmap bitmap = new Bitmap(1, 1))
	  using (Graphics g = Graphics.FromImage(bitmap))
		  return g.MeasureString(text, font);
  }

  public static bool HitTest(float x, float y, RectangleF rect)
  {
	  return rect.Contains(x, y);
  }

  /// <summary>
  /// Whether the matrix scales x and y alike and keeps right angles (no skew), so a pen can be
  /// scaled by one factor.
  /// </summary>
  public static bool IsProportional(System.Drawing.Drawing2D.Matrix m)
  {
	  float[] e = m.Elements;
	  float lx = e[0] * e[0] + e[1] * e[1];
	  float ly = e[2] * e[2] + e[3] * e[3];
	  float dot = e[0] * e[2] + e[1] * e[3];
	  return System.Math.Abs(lx - ly) <= 1e-4f * System.Math.Max(lx, ly) && System.Math.Abs(dot) <= 1e-4f * System.Math.Max(lx, ly);
  }

  /// <summary>
  /// The factor by which the matrix scales lengths (the square root of its area factor).
  /// </summary>
  public static float ProportionalScale(System.Drawing.Drawing2D.Matrix m)
  {
	  float[] e = m.Elements;
	  return (float)System.Math.Sqrt(System.Math.Abs(e[0] * e[3] - e[1] * e[2]));
  }

  /// <summary>
  /// The points of a Catmull-Rom curve through the given points, ten to a segment; a closed curve
  /// also runs from the last point back to the first.
  /// </summary>
  public static PointF[] LazyCatmullCurve(PointF[] points, bool closed)
  {
	  int n = points.Length;
	  int segments = closed ? n : n - 1;
	  System.Collections.Generic.List<PointF> result = new System.Collections.Generic.List<PointF>();
	  for (int i = 0; i < segments; i++)
	  {
		  PointF p0 = points[closed ? (i - 1 + n) % n : System.Math.Max(i - 1, 0)];
		  PointF p1 = points[i];
		  PointF p2 = points[(i + 1) % n];
		  PointF p3 = points[closed ? (i + 2) % n : System.Math.Min(i + 2, n - 1)];
		  for (int step = 0; step < 10; step++)
		  {
			  float t = step / 10f, t2 = t * t, t3 = t2 * t;
			  result.Add(new PointF(
				  0.5f * (2 * p1.X + (p2.X - p0.X) * t + (2 * p0.X - 5 * p1.X + 4 * p2.X - p3.X) * t2 + (3 * p1.X - p0.X - 3 * p2.X + p3.X) * t3),
				  0.5f * (2 * p1.Y + (p2.Y - p0.Y) * t + (2 * p0.Y - 5 * p1.Y + 4 * p2.Y - p3.Y) * t2 + (3 * p1.Y - p0.Y - 3 * p2.Y + p3.Y) * t3)));
		  }
	  }
	  if (!closed && n > 0) result.Add(points[n - 1]);
	  return result.ToArray();
  }
 }
}
