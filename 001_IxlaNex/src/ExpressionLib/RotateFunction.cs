using System;
using System.Drawing;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Rotate(point1;point2;previousAngle): the direction from point2 to point1 in radians, turned
	/// by whole circles so it lies nearest the previous angle. Matrices follow bones with it without
	/// jumping when the direction passes +-PI.
	/// </summary>
	public class RotateFunction : ISharedFunction, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get { return "Rotate"; }
		}

		public string Documentation
		{
			get { return "Rotate(point1;point2;previousAngle)  - The direction from point2 to point1 in radians, nearest previousAngle."; }
		}

		/// <summary>
		/// The direction from p2 to p1, nearest previous.
		/// </summary>
		public static float Rotate(PointF p1, PointF p2, float previous)
		{
			return Rotate(Vecmath.Angle(Vecmath.Subtract(p1, p2)), previous);
		}

		/// <summary>
		/// The angle plus the whole circles that bring it nearest previous, e.g. 3 and -3 give
		/// 3 - 2*PI.
		/// </summary>
		public static float Rotate(float angle, float previous)
		{
			double circle = 2 * Math.PI;
			double turns = Math.Round((previous - angle) / circle);
			return (float)(angle + turns * circle);
		}

		public object Run(object[] @params)
		{
			float previous = @params.Length > 2 ? Convert.ToSingle(@params[2]) : 0;
			return Rotate((PointF)@params[0], (PointF)@params[1], previous);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return Run(ExpressionTreeNode.CalcAll(@params, calc, relative, this));
		}
	}
}
