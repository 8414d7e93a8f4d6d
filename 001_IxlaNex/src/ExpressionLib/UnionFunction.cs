using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Unions all region arguments into a new region.
    /// </summary>
    public class UnionFunction : ISharedFunction, ICompability
    {
        #region IFunction Members

        public string Name
        {
            get { return "Union"; }
        }

        public object Run(object[] @params)
        {
            System.Drawing.Region region = (Region) @params[0];
            // The first region is cloned, so the caller's argument is never modified by Union.
            System.Drawing.Region temp = region.Clone();
            for(int i = 1; i <= @params.Length - 1; i++)
            {
                System.Drawing.Region curr = (Region) @params[i];
                // Any number of further regions is accepted. With a single argument, the result is
                // a copy of that region.
                temp.Union(curr);
            }
            return temp;
        }

        public string Documentation
        {
            get { return "Union(region1;region2;...)"; }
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
            System.Drawing.Region region = (Region) @params[0].Calc(calc, relative, this);
            System.Drawing.Region temp = region.Clone();
            for(int i = 1; i <= @params.Length - 1; i++)
            {
                System.Drawing.Region curr = (Region) @params[i].Calc(calc, relative, this);
                temp.Union(curr);
            }
            return temp;
        }

        #endregion
    }
}
