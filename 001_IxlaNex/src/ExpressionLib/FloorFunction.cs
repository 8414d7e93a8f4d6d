using System;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Formula function Floor. Only the evaluated-node path does any work. The plain IFunction path
    /// returns null.
    /// </summary>
    public class FloorFunction : IIntelligenceFunction, IFunction, ICompability, ISharedFunction
    {
        public FloorFunction()
        {
        }

        #region IIntelligenceFunction Members

        public object Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // This is a direct unboxing cast, not Convert. The evaluated value must be a boxed
            // double, or the cast throws. For example, a float or an int fails here.
            double doubleValue = (double) @params[0].Calc(calc, relative, this);
            
            return Math.Floor(doubleValue);
        }

        public string Name
        {
            get { return "Floor"; }
        }

        public string Documentation
        {
            get { return "Floor(number)\t- Rounds down to the nearest whole number."; }
        }

        #endregion

        #region IFunction Members

        object IFunction.Run(object[] @params)
        {
            return null;
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 21; }
        }

        #endregion
    }
}
