using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Y accepts either a PointF or a RectangleF.
    /// </summary>
    public class YFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "Y(point)    - Gets the Y component of point.\r\nY(rectangle)   - Gets the Y component of rectangle."; }
        }

        public string Name
        {
            get { return "Y";}
        }

        public object Run(object[] @params)
        {
            // Any value that is not a PointF is assumed to be a RectangleF. Other types throw on
            // the cast.
            if (@params[0] is System.Drawing.PointF)
            {
                System.Drawing.PointF point = (PointF)@params[0];
                return point.Y;
            }
            else
            {
                System.Drawing.RectangleF rect = (RectangleF)@params[0];
                return rect.Y;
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
                return point.Y;
            }
            else
            {
                System.Drawing.RectangleF rect = (RectangleF)val;
                return rect.Y;
            }
        }

        #endregion
    }
}
