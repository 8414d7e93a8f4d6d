/*
 * Exposes Cluster to expressions: the tree-node entry computes every argument first, and Run
 * copies the points of each argument, cast to PointCollection, into one new collection in argument
 * order.
 */
using System;
using System.Drawing;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>
	/// Joins point collections into one collection, in the order given.
	/// </summary>
	public class ClusterFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Cluster"; }
		}

		public string Documentation
		{
			get { return "Cluster(points1;points2;...)  - Joins point collections into one."; }
		}

		public object Run(object[] @params)
		{
			PointCollection result = new PointCollection();
			// No arguments give an empty collection; an argument that is not a PointCollection
			// throws an InvalidCastException, which Calc reports as an ExpressionException over
			// the call's text.
			foreach (object p in @params)
				result.AddRange(((PointCollection)p).GetPoints());
			return result;
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
