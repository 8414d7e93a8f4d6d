using System;
using IxlaNex;

namespace ExpressionLib
{
    /// <summary>
    /// Joins the text of all arguments into one string in order. Only the evaluated-node path
    /// works. The IFunction path returns null.
    /// </summary>
    public class TextAdd : IIntelligenceFunction, IFunction, ICompability, ISharedFunction
    {
        public TextAdd()
        {
        }

        #region IIntelligenceFunction Members

        public object Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            int paramsLength = @params.Length;

            string aggregateString = "";

            for (int index = 0; index < paramsLength; index++)
            {
                object val = @params[index].Calc(calc, relative, this);

                // Null values are skipped instead of adding text, so an empty argument list gives
                // an empty string.
                if (val != null)
                {
                    // Each value is appended in turn. For example, TextAdd("a";1;null) gives "a1".
                    aggregateString += val.ToString();
                }
            }
            return aggregateString;
        }

        public string Name 
        {
            get { return "TextAdd"; }
        }

        public string Documentation
        {
            get { return "TextAdd(text1;text2;...) - Adds the text."; }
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
