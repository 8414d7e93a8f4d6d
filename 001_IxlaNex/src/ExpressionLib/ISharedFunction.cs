namespace ExpressionLib
{
	/// <summary>
	/// A function that keeps no state of its own, so one instance can serve every function set
	/// (see FunctionSet.AddSharedFunctions).
	/// </summary>
	public interface ISharedFunction : IIntelligenceFunction
	{
	}

	/// <summary>
	/// A function whose result may change between two calls with the same arguments (mouse, keys,
	/// time, random numbers), so expressions using it are computed again on every pass.
	/// </summary>
	public interface IRandomFunction : IIntelligenceFunction
	{
	}

	/// <summary>
	/// A function that only limits or reshapes a number (Abs, Min, Max, Between, Inside); it does not
	/// change which variables an expression depends on.
	/// </summary>
	public interface ISlackFunction : IFunction
	{
	}

	/// <summary>
	/// A function that returns the variables themselves rather than a value taken from them, so an
	/// expression using it depends on the whole variables named in its arguments.
	/// </summary>
	public interface IStructureFunction : IFunction
	{
	}
}
