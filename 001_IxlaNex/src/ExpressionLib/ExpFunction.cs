using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Formula function Exp. Both entry points convert the argument to float before calling
    /// Math.Exp and convert the result back, so precision and range are single-precision. Large
    /// inputs become infinity.
    /// </summary>
    public class ExpFunction : ICompability, ISharedFunction, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name
        {
            get { return "Exp"; }
        }

        public object Run(object[] @params)
        {
            float v = Convert.ToSingle(@params[0]);
            return Convert.ToSingle(Math.Exp(v));
        }

        public string Documentation
        {
            get { return "Exp(number)     - Raises E with the number."; }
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
            // The node is evaluated against the calculator and the relative variable first, then
            // treated the same way as the plain Run path.
            float v = Convert.ToSingle(@params[0].Calc(calc, relative, this));
            return Convert.ToSingle(Math.Exp(v));
        }

        #endregion
    }
}
