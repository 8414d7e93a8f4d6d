/*
 * Name and value pair that LoadAction and PlayAction collect and then dispatch on by ParamName.
 */
using IxlaNex;

namespace Game.Script
{
    public class ParamStatement : IStatement
    {
        #region IStatement Members

        public string Value;
        public string ParamName;

        public ParamStatement(string paramName, string val)
        {
            Value = val;
            ParamName = paramName;
        }

        #endregion

    }
}
