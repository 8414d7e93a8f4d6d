using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Tangent of an angle in radians, returned as a double. No Version is reported.
    /// </summary>
    public class TanFunction : ISharedFunction
    {
        #region IFunction Members

        public string Name
        {
            get { return "Tan"; }
        }

        public object Run(object[] @params)
        {
            // Near odd multiples of π/2 the result becomes very large.
            return Math.Tan(Convert.ToDouble(@params[0]));
        }

        public string Documentation
        {
            get { return "Tan(angle)"; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return Math.Tan(Convert.ToDouble(@params[0].Calc(calc, relative, this)));
        }

        #endregion
    }
}
