using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Subtract negates a single argument or subtracts the second argument from the first. Points
    /// are handled component-wise.
    /// </summary>
    public class SubtractFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Name
        {
            get { return "Subtract"; }
        }

        public object Run(object[] @params)
        {
            // The type of the first argument decides the mode. If it is a point, the second
            // argument must also be a PointF, or the cast throws.
            if (@params[0] is System.Drawing.PointF)
            {
                if (@params.Length == 1)
                {
                    // A single point argument is negated. For example, (3,-2) becomes (-3,2).
                    System.Drawing.PointF point = (PointF)@params[0];
                    return new System.Drawing.PointF(-point.X, -point.Y);
                }
                else
                {
                    // Any arguments after the second are ignored.
                    System.Drawing.PointF point1 = (PointF)@params[0];
                    System.Drawing.PointF point2 = (PointF)@params[1];
                    return new System.Drawing.PointF(point1.X - point2.X, point1.Y - point2.Y);
                }
            }
            else
            {
                // Numbers are converted to double. For example, Subtract(5;2) gives 3.0, and
                // Subtract(5) gives -5.0.
                if (@params.Length == 1)
                    return -Convert.ToDouble(@params[0]);
                else
                    return Convert.ToDouble(@params[0]) - Convert.ToDouble(@params[1]);
            }
        }

        public string Documentation
        {
            get { return "Subtract(point1;point2)\r\nSubtract(number1;number2)"; }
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
            // The first argument is evaluated once. The second is evaluated only when it is used.
            object val = @params[0].Calc(calc, relative, this);
            if (val is System.Drawing.PointF)
            {
                if (@params.Length == 1)
                {
                    System.Drawing.PointF point = (PointF)val;
                    return new System.Drawing.PointF(-point.X, -point.Y);
                }
                else
                {
                    System.Drawing.PointF point1 = (PointF)val;
                    System.Drawing.PointF point2 = (PointF)@params[1].Calc(calc, relative, this);
                    return new System.Drawing.PointF(point1.X - point2.X, point1.Y - point2.Y);
                }
            }
            else
            {
                if (@params.Length == 1)
                    return -Convert.ToDouble(val);
                else
                    return Convert.ToDouble(val) - Convert.ToDouble(@params[1].Calc(calc, relative, this));
            }
        }

        #endregion
    }
}
