using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Returns the Width of a RectangleF argument. Any other type throws on the unboxing cast.
    /// </summary>
    public class WidthFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "Width(rectangle)    - Gets the Width component of rectangle."; }
        }

        public string Name
        {
            get { return "Width"; }
        }

        public object Run(object[] @params)
        {
            System.Drawing.RectangleF rect = (RectangleF) @params[0];
            return rect.Width;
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
            System.Drawing.RectangleF rect = (RectangleF) @params[0].Calc(calc, relative, this);
            return rect.Width;
        }

        #endregion
    }
}
