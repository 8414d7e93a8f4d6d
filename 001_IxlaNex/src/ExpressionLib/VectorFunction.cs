using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Builds a point from a polar angle in radians and a length. For example, Vector(0;5) gives
    /// (5,0), and Vector(π/2;2) gives roughly (0,2).
    /// </summary>
    public class VectorFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "Vector(direction;length)    - Returns a new point by direction and length."; }
        }

        public string Name
        {
            get { return "Vector"; }
        }

        public object Run(object[] @params)
        {
            // The first argument is the angle and the second is the length. Swapping them changes
            // the result silently.
            float del = Convert.ToSingle(@params[0]);
            float r = Convert.ToSingle(@params[1]);
            return new System.Drawing.PointF(r * (float)Math.Cos(del), r * (float)Math.Sin(del));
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
            float del = Convert.ToSingle(@params[0].Calc(calc, relative, this));
            float r = Convert.ToSingle(@params[1].Calc(calc, relative, this));
            return new System.Drawing.PointF(r * (float)Math.Cos(del), r * (float)Math.Sin(del));
        }

        #endregion
    }
}
