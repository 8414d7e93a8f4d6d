using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// X accepts either a PointF or a RectangleF.
    /// </summary>
    public class XFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "X(point)    - Gets the X component of point.\r\nX(rectangle)   - Gets the X component of rectangle."; }
        }

        public string Name
        {
            get { return "X"; }
        }

        public object Run(object[] @params)
        {
            // Any value that is not a PointF is assumed to be a RectangleF. Other types throw
            // InvalidCastException instead of being reported as illegal.
            if (@params[0] is System.Drawing.PointF)
            {
                System.Drawing.PointF point = (PointF)@params[0];
                return point.X;
            }
            else
            {
                System.Drawing.RectangleF rect = (RectangleF)@params[0];
                return rect.X;
            }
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
            // The node is evaluated once and then tested, so any side effects of evaluation happen
            // only once.
            object val = @params[0].Calc(calc, relative, this);
            if (val is System.Drawing.PointF)
            {
                System.Drawing.PointF point = (PointF)val;
                return point.X;
            }
            else
            {
                System.Drawing.RectangleF rect = (RectangleF)val;
                return rect.X;
            }
        }

        #endregion
    }
}
