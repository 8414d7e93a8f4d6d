/*
 * Returns the arc cosine, in radians, of its first argument as a boxed double, either from a ready
 * value or by evaluating the first expression node.
 */
using System;

namespace ExpressionLib
{
    public class AcosFunction:ISharedFunction,IIntelligenceFunction
    {

        public string Name
        {
            get { return "Acos"; }
        }

        public object Run(object[] @params)
        {
            // Inputs outside -1..1 give NaN rather than an exception.
            return(Math.Acos(Convert.ToDouble(@params[0])));
        }

        public string Documentation
        {
            get { return "Acos(number)"; }
        }


        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return (Math.Acos(Convert.ToDouble(@params[0].Calc(calc, relative, this))));
        }

        #endregion
    }
}
