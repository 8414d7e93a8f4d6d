using System.Collections;

namespace ExpressionLib
{
    /// <summary>
    /// The main calculator interface.
    /// </summary>
	public interface ICalculator
	{
        /// <summary>
        /// Computes the value of the variable. 
        /// First all the expressions are evaluated, using relative for relative evaluation.
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="relative"></param>
        /// <returns></returns>
		object ComputeVariable(string varName,IVariable relative);

        /// <summary>
        /// If set to be true, then the expressions will be evaluated when the next ComputeVariable is executed.
        /// </summary>
		bool RunExpressions{set; get;}

        /// <summary>
        /// The functions that are allowed to use in variables.
        /// </summary>
		FunctionSet Functions{get;}

        /// <summary>
        /// True, if the variable key has an expression associated with it.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		bool ContainsExpression(string key);

        /// <summary>
        /// Returns the expression object for the variable key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
		Expression GetExpressionObject(string key);

        /// <summary>
        /// Parses the collection of expressions.
        /// </summary>
        /// <param name="expressions"></param>
		void ComputeExpressions(ICollection expressions);
	}
}
