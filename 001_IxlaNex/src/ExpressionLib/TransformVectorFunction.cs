using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Applies each matrix in turn to a vector, from left to right. With no matrix arguments, the
    /// vector is returned unchanged.
    /// </summary>
    public class TransformVectorFunction : IVariableReferencePropertyUsage, ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Name
        {
            get { return "TransformVector"; }
        }

        public object Run(object[] @params)
        {
            System.Drawing.PointF point = (PointF)@params[0];
            for (int i = 1; i <= @params.Length - 1; i++)
            {
                MatrixElement matrix = (MatrixElement)@params[i];
                // VectorToChild is used here, not PointToChild, so the result is a direction
                // vector rather than a positioned point.
                point = matrix.VectorToChild(point);
            }
            return point;
        }

        public string Documentation
        {
            get { return "TransformVector(vector;matrix1;matrix2;...)"; }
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
            System.Drawing.PointF point = (PointF)@params[0].Calc(calc, relative, this);
            for (int i = 1; i <= @params.Length - 1; i++)
            {
                MatrixElement matrix = (MatrixElement)@params[i].Calc(calc, relative, this);
                point = matrix.VectorToChild(point);
            }
            return point;
        }

        #endregion
    }
}
