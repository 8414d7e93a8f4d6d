namespace ExpressionLib
{
	/// <summary>
	/// Supplies the time step between evaluations; Current and Previous are the two ticks the delta
	/// is taken from.
	/// </summary>
	public interface IChangeTimeServer
	{
		double DeltaTime {get;}
		long Current {get; set;}
		long Previous {get; set;}

	}

    /// <summary>
    /// Operator tables the expression parser reads; binary and unary operators are kept apart
    /// because the same symbol, such as minus, can be either.
    /// </summary>
    public interface IOperatorManager
    {
        /// <summary>
        /// The operators with highest precedence. Operators are sorted in precedence order.
        /// </summary>
        OperatorCollection BiOperators { get;}

        OperatorCollection UniOperators { get;}
    }
}
