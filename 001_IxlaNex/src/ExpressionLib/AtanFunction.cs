/*
 * Returns the arc tangent, in radians, of its first argument as a boxed double, from either a
 * ready value or the evaluated first expression node.
 */
using System;

namespace ExpressionLib
{
    public class AtanFunction:ISharedFunction,IIntelligenceFunction
    {

        public string Name
        {
            get { return "Atan"; }
        }

        public object Run(object[] @params)
        {
            // Any input is accepted, and the result always lies within -π/2..π/2.
            return (Math.Atan(Convert.ToDouble(@params[0])));
        }

        public string Documentation
        {
            get { return "Atan(number)"; }
        }


        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return (Math.Atan(Convert.ToDouble(@params[0].Calc(calc, relative, this))));
        }

        #endregion
    }
}
