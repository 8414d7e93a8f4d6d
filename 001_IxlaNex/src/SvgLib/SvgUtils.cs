/*
 * Parses SVG path data into a GraphicsPath. ExtractCommands and ExtractCommandsMerge insert or
 * remove a space after command letters. The other public methods each read one command from the
 * token array ds, starting at token i, whose text is the command letter followed by its first
 * number. Each updates the current point through currentX and currentY, and all but the moves add
 * a line, arc or curve to the path. When a command completes, i is left on its last token. Numbers
 * are parsed with the invariant culture, so '.' is the decimal point.
 */
using System;
using System.Drawing.Drawing2D;

namespace SvgLib
{
	/// <summary>
	/// Provides support classes for loading svgs
	/// </summary>
	public class SvgUtils
	{

        static System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;

        public static string ExtractCommands(string d)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();


            for (int i = 0; i < d.Length; i++)
            {

                // A letter followed by anything but a space becomes its lowercase form plus a
                // space, so "M10,20L5" becomes "m 10,20l 5"; the final character is copied as is.
                if (i < d.Length - 1 && char.IsLetter(d[i]) && d[i + 1] != ' ')
                {
                    builder.Append(d[i].ToString().ToLower()+" ");
                }
                else
                {
                    builder.Append(d[i]);
                }
            }

            return builder.ToString();
        }

        public static string ExtractCommandsMerge(string d)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            for (int i = 0; i < d.Length; i++)
            {

                // A letter followed by a space keeps its case, and the extra i++ skips the space,
                // so "m 10" becomes "m10".
                if (i < d.Length - 1 && char.IsLetter(d[i]) && d[i + 1] == ' ')
                {
                    builder.Append(d[i].ToString());
                    i++;
                }
                else
                {
                    builder.Append(d[i]);
                }
            }

            return builder.ToString();
        }

        public static void MoveTo(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string startX = ds[i].Substring(1);
            string startY = ds[i + 1];

            float x0 = float.Parse(startX, c);
            float y0 = float.Parse(startY, c);

            currentX = x0;
            currentY = y0;

            // Only the current point changes; nothing is added to the path.
            i++;
        }

        public static void MoveToRelative(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string startX = ds[i].Substring(1);
            string startY = ds[i + 1];

            // Both numbers are offsets from the current point: at (5,5), tokens "m2" and "3" move
            // it to (7,8).
            float x0 = float.Parse(startX, c) + currentX;
            float y0 = float.Parse(startY, c) + currentY;

            currentX = x0;
            currentY = y0;

            i++;
        }

        public static void AddLine(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string toX = ds[i].Substring(1);
            string toY = ds[i + 1];

            float x1 = float.Parse(toX, c);
            float y1 = float.Parse(toY, c);

            path.AddLine(currentX, currentY, x1, y1);

            currentX = x1;
            currentY = y1;

            i++;
        }
        
        public static void AddLineRelative(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string toX = ds[i].Substring(1);
            string toY = ds[i + 1];

            float x1 = float.Parse(toX, c) + currentX;
            float y1 = float.Parse(toY, c) + currentY;

            path.AddLine(currentX, currentY, x1, y1);

            currentX = x1;
            currentY = y1;

            i++;
        }

        /// <summary>
        /// Reads rx, ry, a rotation in degrees, the large-arc flag, the sweep flag and the end
        /// point from tokens i to i+6. The current point is multiplied by relative before being
        /// added to the end point, so 1 makes the end point relative and 0 makes it absolute.
        /// </summary>
        public static void AddArc(GraphicsPath path, string [] ds, ref int i, ref float currentX, ref float currentY, int relative)
        {
            string rx = ds[i].Substring(1);
            string ry = ds[i + 1];
            // A "z" in the ry position returns at once, leaving i and the current point unchanged.
            if (ry == "z")
            {
                return;
            }
            string rot = ds[i + 2];

            string large = ds[i + 3];
            string sweep = ds[i + 4];

            string x0 = ds[i + 5];
            string y0 = ds[i + 6];

            float rx0 = float.Parse ( rx, c );
            float ry0 = float.Parse(ry, c);
            // The rotation is given in degrees and converted to radians: 90 gives π/2.
            float rot0 = (float) (float.Parse ( rot, c ) * Math.PI / 180);
            float sweep0 = (float)float.Parse(sweep, c);
            float large0 = (float)float.Parse(large, c);
            float x00 = float.Parse(x0, c) + relative * currentX;
            float y00 = float.Parse(y0, c) + relative * currentY;

            // Half the vector from the end point to the start point, then rotated by -rot0 into
            // the ellipse's axes as (x1, y1).
            float x11 = (currentX - x00) / 2;
            float y11 = (currentY - y00) / 2;

            float rotCos = (float) Math.Cos ( rot0 );
            float rotSin = ( float ) Math.Sin ( rot0 );

            float x1 = x11*rotCos + y11*rotSin;
            float y1 = -x11 * rotSin + y11 * rotCos;

            // Squared scale of the centre offset. For start (0,0), end (2,0) and rx = ry = 1, it
            // is (1 - 0 - 1)/(0 + 1) = 0, so the centre is the midpoint (1,0).
            float x2 = ( float ) ( rx0 * rx0 * ry0 * ry0 - rx0 * rx0 * y1 * y1 - ry0 * ry0 * x1 * x1 ) /
                ( rx0 * rx0 * y1 * y1 + ry0 * ry0 * x1 * x1 );

            

            
            x2 = (float) Math.Sqrt ( x2 );

            float centerOnCX = x2 * rx0 * y1 / ry0;
            float centerOnCY = -x2 * ry0 * x1 / rx0;

            // The centre can lie on either side of the chord; it is mirrored when the large and
            // sweep flags are equal.
            if (large0 == sweep0)
            {
                centerOnCX = -centerOnCX;
                centerOnCY = -centerOnCY;
            }

            float centerX = ( currentX + x00 ) / 2;
            float centerY = (currentY + y00) / 2;

            float cx = centerOnCX * rotCos - centerOnCY * rotSin + centerX;
            float cy = centerOnCX * rotSin + centerOnCY * rotCos + centerY;

            float[] u = new float[] { 1, 0 };
            float[] v = new float[] { ( x11 - centerOnCX ) / rx0, ( y11 - centerOnCY ) / ry0 };
            float[] v11 = new float[] { (-x11-centerOnCX ) / rx0, ( -y11 - centerOnCY ) / ry0 };
            
            float mod1 = VecLength(u);
            float mod2 = VecLength(v);
            float mod3 = VecLength(v11);

            // Start angle from the x axis; in the example, v is (-1,0), which gives 180°.
            float cos0 = ( float ) Math.Acos ( VecDot ( u, v )/mod1/mod2 );

            // In the example, v11 is (1,0), so t0 is π. With sweep 1 and large 0, neither
            // adjustment below changes it, and AddArc gets the box (0,-1,2,2), a start of 180° and
            // a sweep of 180°.
            float t0 = (float)Math.Acos ( VecDot ( v, v11 ) / mod2 / mod3 );

            t0 %= 2 * ( float ) Math.PI;

            // Sweep 0 subtracts a full turn from a positive angle. Sweep 1 adds one to a negative
            // angle, and a set large flag adds one to any angle under π.
            if (sweep0 == 0 && t0 > 0)
                t0 -= 2 * ( float ) Math.PI;
            if (( sweep0 == 1 && t0 < 0 ) || ( large0 == 1 && t0 < Math.PI ))
                t0 += 2 * ( float ) Math.PI;

            // GraphicsPath.AddArc takes a bounding box plus start and sweep angles in degrees.
            path.AddArc(cx - rx0, cy - ry0, 2 * rx0, 2 * ry0, cos0 * 180 / ( float ) Math.PI, t0*180/(float)Math.PI);

            currentX = x00;
            currentY = y00;

            i += 6;
        }

        private static float VecLength(float [] v)
        {
            return ( float ) Math.Sqrt ( v[0] * v[0] + v[1] * v[1] );
        }

        private static float VecDot(float[] a, float[] b)
        {
            return a[0]*b[0] + a[1]*b[1];
        }


        /// <summary>
        /// Reads two control points and an end point from tokens i to i+5, then adds a cubic Bezier
        /// that starts at the current point.
        /// </summary>
        public static void AddBezier(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string x1b = ds[i].Substring(1);
            string y1b = ds[i + 1];
            string x2b = ds[i + 2];
            string y2b = ds[i + 3];
            string x3b = ds[i + 4];
            string y3b = ds[i + 5];

            float x1 = float.Parse(x1b, c);
            float y1 = float.Parse(y1b, c);

            float x2 = float.Parse(x2b, c);
            float y2 = float.Parse(y2b, c);

            float x3 = float.Parse(x3b, c);
            float y3 = float.Parse(y3b, c);

            path.AddBezier(currentX, currentY, x1, y1, x2, y2, x3, y3);

            currentX = x3;
            currentY = y3;

            i += 5;
        }

        public static void AddBezierRelative(GraphicsPath path, string[] ds, ref int i, ref float currentX, ref float currentY)
        {
            string x1b = ds[i].Substring(1);
            string y1b = ds[i + 1];
            string x2b = ds[i + 2];
            string y2b = ds[i + 3];
            string x3b = ds[i + 4];
            string y3b = ds[i + 5];

            // Every point is an offset from the current point at the start of the command, not
            // from the previous control point.
            float x1 = float.Parse(x1b, c) + currentX;
            float y1 = float.Parse(y1b, c) + currentY;

            float x2 = float.Parse(x2b, c) + currentX;
            float y2 = float.Parse(y2b, c) + currentY;

            float x3 = float.Parse(x3b, c) + currentX;
            float y3 = float.Parse(y3b, c) + currentY;

            path.AddBezier(currentX, currentY, x1, y1, x2, y2, x3, y3);

            currentX = x3;
            currentY = y3;

            i += 5;
        }
    }
}
