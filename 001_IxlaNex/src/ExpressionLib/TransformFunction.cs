using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Maps a point, a point collection or a region through a chain of matrices. Values of any
    /// other type are returned unchanged.
    /// </summary>
    public class TransformFunction : IVariableReferencePropertyUsage, ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Name
        {
            get { return "Transform"; }
        }

        public object Run(object[] @params)
        {
            if (@params[0] is System.Drawing.PointF)
            {
                // Points go through PointToChild one matrix at a time, in argument order.
                System.Drawing.PointF point = (PointF)@params[0];
                for (int i = 1; i < @params.Length; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i];
                    point = matrix.PointToChild(point);
                }
                return point;
            }
            else if (@params[0] is PointCollection)
            {
                System.Drawing.PointF[] points = ((PointCollection)@params[0]).GetPoints();
                // For collections, the matrices are multiplied into one Matrix and then inverted,
                // so each point is mapped by the inverse of the combined product. A singular
                // combined matrix makes Invert fail.
                System.Drawing.Drawing2D.Matrix m = new Matrix();
                for (int i = 1; i < @params.Length; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i];
                    m.Multiply(matrix.Matrix);
                }
                m.Invert();
                m.TransformPoints(points);
                return new PointCollection(points);
            }
            else if (@params[0] is System.Drawing.Region)
            {
                // The region is cloned because Region.Transform works in place. This keeps the
                // caller's region intact.
                System.Drawing.Region region = ((System.Drawing.Region)@params[0]).Clone();
                System.Drawing.Drawing2D.Matrix m = new Matrix();
                for (int i = 1; i < @params.Length; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i];
                    m.Multiply(matrix.Matrix);
                }
                // As with collections, the combined matrix is inverted before it is applied, which
                // maps the region into child space.
                m.Invert();
                region.Transform(m);
                return region;
            }
            else
                return @params[0];
        }

        public string Documentation
        {
            get { return "Transform(point;matrix1;matrix2;...)\r\nTransform(points;matrix1;matrix2;...)\r\nTransform(region;matrix1;matrix2;...)"; }
        }

        #endregion

        #region IVariableRefencePropertyUsage Members

        /// <summary>
        /// Lists the MatrixElement properties this function reads. This lets the variables that
        /// depend on them be found. Other types return null.
        /// </summary>
        public string[] GetDependices(Type type)
        {
            string[] props = null;
            if (object.ReferenceEquals(type, typeof(MatrixElement)))
            {
                props = new string[] { "Offset", "Rotate", "Shear", "Scale" };
            }
            return props;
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
            // The first argument is evaluated once. Matrix arguments are evaluated only inside the
            // branch that is taken.
            object valObj = @params[0].Calc(calc, relative, this);
            if (valObj is System.Drawing.PointF)
            {
                System.Drawing.PointF point = (PointF)valObj;
                for (int i = 1; i <= @params.Length - 1; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i].Calc(calc, relative, this);
                    point = matrix.PointToChild(point);
                }
                return point;
            }
            else if (valObj is PointCollection)
            {
                System.Drawing.PointF[] points = ((PointCollection)valObj).GetPoints();
                System.Drawing.Drawing2D.Matrix m = new Matrix();
                for (int i = 1; i <= @params.Length - 1; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i].Calc(calc, relative, this);
                    m.Multiply(matrix.Matrix);
                }
                m.Invert();
                m.TransformPoints(points);
                return new PointCollection(points);
            }
            else if (valObj is System.Drawing.Region)
            {
                System.Drawing.Region region = ((System.Drawing.Region)valObj).Clone();
                System.Drawing.Drawing2D.Matrix m = new Matrix();
                for (int i = 1; i <= @params.Length - 1; i++)
                {
                    MatrixElement matrix = (MatrixElement)@params[i].Calc(calc, relative, this);
                    m.Multiply(matrix.Matrix);
                }
                m.Invert();
                region.Transform(m);
                return region;
            }
            else
                return valObj;
        }

        #endregion
    }
}
