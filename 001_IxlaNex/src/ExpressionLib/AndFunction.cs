/*
 * Combines two arguments with logical AND after converting each through Convert.ToBoolean, from
 * either ready values or evaluated expression nodes.
 */
using System;

namespace ExpressionLib
{
    public class AndFunction:ISharedFunction,IIntelligenceFunction
    {

        public string Documentation
        {
            get { return "And(a;b)    - Returns true if a and b is true"; }
        }

        public string Name
        {
            get { return "And"; }
        }

        public object Run(object[] @params)
        {
            return (Convert.ToBoolean(@params[0]) & Convert.ToBoolean(@params[1]));
        }

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // The non-short-circuit & means both nodes are always calculated, so And(false;x)
            // still evaluates x.
            return (Convert.ToBoolean(@params[0].Calc(calc,relative,this)) & Convert.ToBoolean(@params[1].Calc(calc,relative,this)));
        }

        #endregion
    }
}
