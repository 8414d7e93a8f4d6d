/*
 * Returns the absolute value of its first argument as a boxed double, from either a ready value or
 * an evaluated expression node.
 */
using System;

namespace ExpressionLib
{
    public class AbsFunction : ISlackFunction, ISharedFunction, IIntelligenceFunction, IFunction
    {

        public string Name
        {
            get { return "Abs"; }
        }

        public object Run(object[] @params)
        {
            return (Math.Abs(Convert.ToDouble(@params[0])));
        }

        public string Documentation
        {
            get { return "Abs(number)     - Returns the absolute value"; }
        }


        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // Only the first node is evaluated; any extra nodes are never calculated.
            return (Math.Abs(Convert.ToDouble(@params[0].Calc(calc, relative, this))));
        }

        #endregion
    }
}
