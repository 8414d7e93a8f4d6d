namespace ExpressionLib
{
	/// <summary>
	/// Mathematical function in the expressions.
	/// </summary>
	public interface IFunction
	{	
		string Name{get;}
		string Documentation{get;} // HTML Documentation
		/// <summary>
		/// Arguments come already evaluated; the function must check their count and types itself.
		/// </summary>
		object Run(object[] @params);
	}

	/// <summary>
	/// Functions requiring intelligence about the relative object and the calculator.
	/// </summary>
	public interface IIntelligenceFunction : IFunction
	{
		/// <summary>
		/// Receives the argument trees before they are evaluated, so the function decides which
		/// arguments to evaluate, and when, through calc relative to the given variable.
		/// </summary>
		object Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative);
	}
}
