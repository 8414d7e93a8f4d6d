/*
 * Raises the first argument to the power of the second with Math.Pow after converting both to
 * double; for example, Power(2;10) gives 1024.
 */
using System;
namespace ExpressionLib
{
	/// <summary>
	/// Powers a into b in the function Power(a, b)
	/// </summary>
	public class PowerFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Documentation
		{
			get
			{
				return "Power(a;b)      - Powers a into b.";
			}
		}

		public string Name
		{
			get
			{
				return "Power";
			}
		}

		public Object Run(Object[] _params)
		{
			return System.Math.Pow(System.Convert.ToDouble(_params[0]), System.Convert.ToDouble(_params[1]));
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			return System.Math.Pow(System.Convert.ToDouble(_params[0].Calc(calc, relative, this)), System.Convert.ToDouble(_params[1].Calc(calc, relative, this)));
		}
	}
}
