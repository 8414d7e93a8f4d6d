/*
 * Clamps a number into a range whose two limits may be given in either order, working on float
 * values from ready arguments or from evaluated expression nodes, and returns a boxed float.
 */
using System;

namespace ExpressionLib
{
    public class BetweenFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction, ISlackFunction
    {

        public string Documentation
        {
            get { return "Between(number;minValue;maxValue)   - Keeps the number between the limits."; }
        }

        public string Name
        {
            get { return "Between"; }
        }

        public object Run(object[] @params)
        {
            // Values are converted to float, so double inputs lose precision before clamping.
            float n = Convert.ToSingle(@params[0]);
            float max, min;

            // Comparing the limits first lets them arrive reversed: Between(15;10;5) takes min 5
            // and max 10, Max(5,15) gives 15, then Min(10,15) gives 10.
            if (Convert.ToSingle(@params[1]) <= Convert.ToSingle(@params[2]))
            {
                min = Convert.ToSingle(@params[1]);
                max = Convert.ToSingle(@params[2]);
            }
            else
            {
                min = Convert.ToSingle(@params[2]);
                max = Convert.ToSingle(@params[1]);
            }
            
            return (Math.Min(max, Math.Max(min, n)));
        }

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // Each node is calculated exactly once, in the order number, first limit, second
            // limit, before the limits are sorted.
            float n = Convert.ToSingle(@params[0].Calc(calc, relative, this));
            float first = Convert.ToSingle(@params[1].Calc(calc, relative, this));
            float second = Convert.ToSingle(@params[2].Calc(calc, relative, this));
            float max, min;

            if (first <= second)
            {
                min = first;
                max = second;
            }
            else
            {
                min = second;
                max = first;
            }

            return (Math.Min(max, Math.Max(min, n)));
        }

        #endregion
    }
}
