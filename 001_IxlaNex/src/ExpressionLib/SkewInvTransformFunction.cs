using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using CrossLib;

namespace ExpressionLib
{
    /// <summary>
    /// Applies a skew to a point, a point collection or a region. Only the evaluated-node path
    /// works. The plain Run returns null.
    /// </summary>
    public class SkewInvTransformFunction : IIntelligenceFunction, IFunction, ISharedFunction, ICompability, IVariableReferencePropertyUsage
    {
        public SkewInvTransformFunction()
        {
        }
        
        #region IFunction Members

        public string Name
        {
            get { return "SkewInvTransform"; }
        }

        public string Documentation
        {
            get { return "SkewInvTransform(pos;skew)\r\nSkewInvTransform(points;skew)\r\nSkewInvTransform(region;skew)\r\n"; }
        }

        public object Run(object[] @params)
        {
            return null;
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            object val = @params[0].Calc(calc, relative, this);
            if (val is PointF)
            {
                PointF point = (PointF) val;
                SkewElement skew = (SkewElement) @params[1].Calc(calc, relative, this);
                // The point is wrapped in a one-element array so that the array-based
                // TransformPoints can be used.
                PointF[] points = new PointF[1] {point};
                skew.TransformPoints(points);
                return points[0];
            }
            else if (val is PointCollection)
            {
                PointCollection pc = (PointCollection) val;
                PointF[] points = pc.GetPoints();
                SkewElement skew = (SkewElement) @params[1].Calc(calc, relative, this);
                skew.TransformPoints(points);
                return new PointCollection(points);
            }
            else if (val is Region)
            {
                // The region is rebuilt as a CrossShape from the first argument's expression, not
                // from the Region value, so the skew works on its polygons.
                CrossShape region = CrossShape.FromExpression(@params[0], calc, relative);
                SkewElement skew = (SkewElement) @params[1].Calc(calc, relative, this);

                PointF[][] polys = region.GetPolygons();
                int length = polys.GetLength(0);
                for (int i = 0; i < length; i++)
                {
                    // Each polygon is skewed in place inside the polygon arrays.
                    skew.TransformPoints(polys[i]);
                }

                // Alternate fill means overlapping polygons form holes in the resulting region.
                GraphicsPath path = new GraphicsPath(FillMode.Alternate);
                for(int i = 0; i < length; i++)
                    path.AddPolygon(polys[i]);

                Region temp = new Region(path);

                return temp;
            }
            else
            {
                // Any type other than a point, a collection or a region is reported using the
                // argument's expression text.
                throw new Exception("Illegal parameter: '" + @params[0].Value + "'");
            }
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 21; }
        }

        #endregion

        #region IVariableReferencePropertyUsage Members

        /// <summary>
        /// Lists the SkewElement properties this function reads. This lets the variables that
        /// depend on them be found. Other types return null.
        /// </summary>
        public string[] GetDependices(Type type)
        {
            if (object.ReferenceEquals(type, typeof(SkewElement)))
            {
                return new string[] { "Pos1", "Pos2", "Pos3", "Pos4", "DrawMode", "SourceRectangle" };
            }
            return null;
        }

        #endregion
    }
}
