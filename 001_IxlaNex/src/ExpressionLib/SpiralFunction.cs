using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using ExpressionLib;
using SvenLib;

namespace ExpressionLib
{
    /// <summary>
    /// Bends points along a spiral. The X of each point is its distance along the spiral, and its Y
    /// becomes an offset along a perpendicular direction.
    /// </summary>
    public class SpiralFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "Spiral(points;angle;length)   - Transforms the points into spiral with same length (x-direction)"; }
        }

        public string Name
        {
            get { return "Spiral"; }
        }

        public object Run(object[] @params)
        {
            PointCollection pc = (PointCollection)@params[0];
            float angle = Convert.ToSingle(@params[1]);
            float length = Convert.ToSingle(@params[2]);
            // Because x is 0, Exp(0)-1 is 0, so angleOffset is 0. Multiplying by x then makes
            // rootOld (0,0). This means the rootY passed below is always 0.
            float x = 0f;
            float angleOffset;
            // Only the magnitude of the angle feeds the offset. The sign of the angle is used
            // later, in ToSpiralPos, to mirror Y.
            if (angle < 0)
            {
                angleOffset = (float)((Math.Exp(x / length) - 1) / Math.E * -angle);
            }
            else
            {
                angleOffset = (float)((Math.Exp(x / length) - 1) / Math.E * angle);
            }
            PointF rootOld = new PointF((float)(((Math.Sin(angleOffset + Math.PI / 2)) / (angleOffset + 1)) * x), (float)((-Math.Cos(angleOffset + Math.PI / 2)) / (angleOffset + 1)) * x);
            PointF[] points = pc.GetPoints();
            PointF[] ret = new PointF[points.Length];
            for (int i = 0; i <= points.Length - 1; i++)
            {
                // The point is split into its distance along the spiral and its sideways offset y,
                // which is the point minus (x,0).
                x = points[i].X;
                PointF y = Vecmath.Subtract(points[i], new PointF(x, 0));
                ret[i] = ToSpiralPos(x, angle, length, rootOld.Y);
                // A second sample 0.1 further along gives the local tangent. Vecmath.Normal of
                // that tangent carries the Y offset. A length of 0 makes x/length infinite or NaN.
                PointF pp = ToSpiralPos(x + 0.1f, angle, length, rootOld.Y);
                ret[i] = Vecmath.Add(ret[i], Vecmath.Multiply(Vecmath.Normal(Vecmath.Subtract(pp, ret[i])), y.Y));
            } //i
            return new PointCollection(ret);
        }
        /// <summary>
        /// Gives the spiral position at distance v. The turn grows as (e^(v/length)-1)/e times
        /// |angle|, and the radius shrinks by 1/(turn+√2). Both axes are then scaled by √2, so at
        /// small v the point is close to (v,0).
        /// </summary>
        PointF ToSpiralPos(float v, float angle, float length, float rootY)
        {
            float angleOffset;
            PointF po;
            float sq2 = (float)Math.Sqrt(2);
            if (angle < 0)
            {
                angleOffset = (float)((Math.Exp(v / length) - 1) / Math.E * -angle);
                // For negative angles, the Y term is negated, which mirrors the spiral across the
                // X axis.
                po = new PointF((float)(((Math.Sin(angleOffset + Math.PI / 2)) / (angleOffset + sq2)) * v), -(float)((-Math.Cos(angleOffset + Math.PI / 2)) / (angleOffset + sq2)) * v - rootY);
            }
            else
            {
                angleOffset = (float)((Math.Exp(v / length) - 1) / Math.E * angle);
                po = new PointF((float)(((Math.Sin(angleOffset + Math.PI / 2)) / (angleOffset + sq2)) * v), (float)((-Math.Cos(angleOffset + Math.PI / 2)) / (angleOffset + sq2)) * v - rootY);
            }
            // Scaling by √2 cancels the √2 in the denominator when the turn is 0, which keeps the
            // start of the spiral at unit scale.
            po.X *= sq2;
            po.Y *= sq2;
            return po;
        }


        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // This repeats the plain Run logic on evaluated nodes. Changes to the spiral maths
            // must be made in both places.
            PointCollection pc = (PointCollection)@params[0].Calc(calc, relative, this);
            float angle = Convert.ToSingle(@params[1].Calc(calc, relative, this));
            float length = Convert.ToSingle(@params[2].Calc(calc, relative, this));
            float x = 0f;
            float angleOffset;
            if (angle < 0)
            {
                angleOffset = (float)((Math.Exp(x / length) - 1) / Math.E * -angle);
            }
            else
            {
                angleOffset = (float)((Math.Exp(x / length) - 1) / Math.E * angle);
            }
            PointF rootOld = new PointF((float)(((Math.Sin(angleOffset + Math.PI / 2)) / (angleOffset + 1)) * x), (float)((-Math.Cos(angleOffset + Math.PI / 2)) / (angleOffset + 1)) * x);
            PointF[] points = pc.GetPoints();
            PointF[] ret = new PointF[points.Length];
            for (int i = 0; i <= points.Length - 1; i++)
            {
                x = points[i].X;
                PointF y = Vecmath.Subtract(points[i], new PointF(x, 0));
                ret[i] = ToSpiralPos(x, angle, length, rootOld.Y);
                PointF pp = ToSpiralPos(x + 0.1f, angle, length, rootOld.Y);
                ret[i] = Vecmath.Add(ret[i], Vecmath.Multiply(Vecmath.Normal(Vecmath.Subtract(pp, ret[i])), y.Y));
            } //i
            return new PointCollection(ret);
        }

        #endregion
    }
}
