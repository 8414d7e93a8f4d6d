/*
 * Builds a MatrixElement from an offset point, a rotation, and an optional scale vector and shear
 * vector. It works the same whether the arguments arrive as values or as expression nodes.
 */
using System;
using System.Drawing;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Matrix.</summary>
	/// <version>1</version>
	public class MatrixFunction: ISharedFunction, ICompability, IIntelligenceFunction
	{
		public string Documentation
		{
			get { return "Matrix(offsetPoint;rotate)\r\nMatrix(offsetPoint;rotate;scaleVector)\r\nMatrix(offsetPoint;rotate;scaleVector;shearVector)"; }
		}

		public string Name
		{
			get { return "Matrix"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			MatrixElement matrix_ = new MatrixElement();
			// The point arguments are unboxed, so they must hold a PointF. The rotation goes
			// through Convert.ToSingle and accepts any convertible number.
			matrix_.Offset = (PointF)@params[0];
			matrix_.Rotate = Convert.ToSingle(@params[1]);
			// With two arguments only Offset and Rotate are set, and Scale and Shear keep whatever
			// MatrixElement starts with. A third argument sets Scale and a fourth sets Shear;
			// anything beyond four is not read.
			if(@params.Length >= 3)
				matrix_.Scale = (PointF)@params[2];

			if(@params.Length >= 4)
				matrix_.Shear = (PointF)@params[3];

			return matrix_;
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			MatrixElement matrix_ = new MatrixElement();
			matrix_.Offset = (PointF)@params[0].Calc(calc, relative, this);
			matrix_.Rotate = Convert.ToSingle(@params[1].Calc(calc, relative, this));
			if(@params.Length >= 3)
				matrix_.Scale = (PointF)@params[2].Calc(calc, relative, this);

			if(@params.Length >= 4)
				matrix_.Shear = (PointF)@params[3].Calc(calc, relative, this);

			return matrix_;
		}
	}
}
