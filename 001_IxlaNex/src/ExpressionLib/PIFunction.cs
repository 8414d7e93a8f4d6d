using System;
using ExpressionLib;

namespace ExpressionLib
{
	/// <summary>PI function.</summary>
	/// <version>2</version>
	public class PIFunction: ISharedFunction, IIntelligenceFunction
	{
		public string Name
		{
			get { return "PI"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// Takes no parameters; any given are ignored.
			return Math.PI;
		}

		/// <summary>Gets the documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "PI()"; }
		}

		/// <summary>
		/// Returns the same constant without evaluating argument nodes.
		/// </summary>
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Math.PI;
		}
	}
}
