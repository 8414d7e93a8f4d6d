using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Picks one of the object arguments by index, wrapping around the list.
    /// </summary>
    public class SwitchSelect : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "SwitchSelect(showIndex;obj1;obj2;...)   - Returns the object in same way as switch"; }
        }

        public string Name
        {
            get { return "SwitchSelect"; }
        }

        public object Run(object[] @params)
        {
            // The index is made non-negative and then reduced modulo the number of objects. For
            // example, with three objects, -4 picks the second object and 3 picks the first. With
            // no objects, the modulo divides by zero.
            int i = Math.Abs(Convert.ToInt32(@params[0]));
            i %= (@params.Length - 1);
            return @params[i + 1];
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
            // Only the selected object node is evaluated. The others are never calculated.
            int i = Math.Abs(Convert.ToInt32(@params[0].Calc(calc, relative, this)));
            i %= (@params.Length - 1);
            return @params[i + 1].Calc(calc, relative, this);
        }

        #endregion
    }
}
