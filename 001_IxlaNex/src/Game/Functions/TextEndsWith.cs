/*
 * Expression function that tests whether one text ends with another, returning the integer 1 or 0
 * rather than a bool.
 */
using System;
using ExpressionLib;

namespace Game.Functions
{
    public class TextEndsWith : IFunction
    {
        #region || IFunction Members ||

        public string Name
        {
            get { return "TextEndsWith"; }
        }

        public string Documentation
        {
            get
            {
                return "TextEndsWidth(text;endsWidthText)\t- Returns 1 if the text ends with sub text.";
            }
        }

        public object Run(object[] val)
        {
            // Both arguments go through Convert.ToString, so numbers are compared as their text;
            // for example, (1250;50) gives 1.
            string text = Convert.ToString(val[0]);
            string subText = Convert.ToString(val[1]);
            if (text.EndsWith(subText) == true)
            {
                return 1;
            }
            return 0;
        }
        #endregion

    }
}
