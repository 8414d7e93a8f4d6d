/*
 * Supplies the name, help text and compatibility version for the Blend function, whose help text
 * describes blending a set of original points with weighted point sets.
 */
using System;

namespace ExpressionLib
{
    public partial class BlendFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
    {

        public string Documentation
        {
            get { return "Blend(originalPoints;points1;blend1;points2;blend2;...)  - Blends points together"; }
        }

        public string Name
        {
            get { return "Blend"; }
        }

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion
    }
}
