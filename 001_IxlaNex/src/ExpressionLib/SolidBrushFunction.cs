using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Makes a brush from a Color. The two paths return different types: a GDI+ SolidBrush and an
    /// QuarinoSolidBrush.
    /// </summary>
    public class SolidBrushFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Name
        {
            get { return "SolidBrush"; }
        }

        public object Run(object[] @params)
        {
            // The argument must be a boxed Color, or the cast throws.
            return new SolidBrush((Color) @params[0]);
        }

        public string Documentation
        {
            get { return "SolidBrush(color)"; }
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
            return new QuarinoSolidBrush((Color) @params[0].Calc(calc, relative, this));
        }

        #endregion
    }
}
