using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Square root as a double. Negative input gives NaN. No Version is reported.
    /// </summary>
    public class SqrtFunction : ISharedFunction
    {
        #region IFunction Members

        public string Name
        {
            get { return "Sqrt"; }
        }

        public object Run(object[] @params)
        {
            return Math.Sqrt(Convert.ToDouble(@params[0]));
        }

        public string Documentation
        {
            get { return "Sqrt(number)    - The square root of number"; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return Math.Sqrt(Convert.ToDouble(@params[0].Calc(calc, relative, this)));
        }

        #endregion
    }
}
