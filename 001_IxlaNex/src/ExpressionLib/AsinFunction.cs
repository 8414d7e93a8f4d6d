/*
 * Returns the arc sine, in radians, of its first argument as a boxed double, either from a ready
 * value or by evaluating the first expression node.
 */
using System;

namespace ExpressionLib
{
    public class AsinFunction:ISharedFunction,IIntelligenceFunction
    {

        public string Name
        {
            get { return "Asin"; }
        }

        public object Run(object[] @params)
        {
            // Values outside -1..1 produce NaN, not an exception.
            return (Math.Asin(Convert.ToDouble(@params[0])));
        }

        public string Documentation
        {
            get { return "Asin(number)"; }
        }


        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return (Math.Asin(Convert.ToDouble(@params[0].Calc(calc, relative, this))));
        }

        #endregion
    }
}
