using System;
using System.Collections;
using System.Drawing;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>
	/// ForEach(variables;expression): computes the expression once for each variable, relative to
	/// it, so ".Pos" in the expression reads that variable's Pos. Points are returned as a point
	/// collection, numbers as a number collection, anything else as a list of values.
	/// </summary>
	public class ForEachFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "ForEach"; }
		}

		public string Documentation
		{
			get { return "ForEach(variables;expression)   - The expression computed for each variable; .Property reads that variable's property.\r\nForEach(PointVariables(p1;p2);.Pos) gives the positions of p1 and p2."; }
		}

		/// <summary>
		/// Needs the expression unevaluated, so the plain path has nothing to compute.
		/// </summary>
		public object Run(object[] @params)
		{
			return null;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			IEnumerable variables = (IEnumerable)@params[0].Calc(calc, relative, this);
			ArrayList values = new ArrayList();
			bool points = true;
			bool numbers = true;
			foreach (object item in variables)
			{
				IVariable variable = item as IVariable;
				if (variable == null)
					throw new ArgumentException("ForEach needs variables");
				object value = @params[1].Calc(calc, variable, this);
				points = points && value is PointF;
				numbers = numbers && (value is double || value is float || value is int);
				values.Add(value);
			}
			if (values.Count > 0 && points)
				return new PointCollection((PointF[])values.ToArray(typeof(PointF)));
			if (values.Count > 0 && numbers)
			{
				NumberCollection collection = new NumberCollection();
				foreach (object value in values)
					collection.AddNumber(Convert.ToSingle(value));
				return collection;
			}
			return values.ToArray();
		}
	}
}
