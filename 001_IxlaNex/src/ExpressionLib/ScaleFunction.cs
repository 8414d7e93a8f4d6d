/*
 * Multiplies every field of a RectangleF by a factor, position included, so the rectangle scales
 * about the origin rather than about its own corner. The factor is either a number or the ratio of
 * the Vecmath.Length of a control point to that of an original point.
 */
using System;
using Microsoft.VisualBasic;
using SvenLib;
namespace ExpressionLib
{
	// Summary:
	//     Function that scales rectangle objects.
	public class ScaleFunction : ISharedFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		public string Name
		{
			get
			{
				return "Scale";
			}
		}

		public Object Run(Object[] _params)
		{
			System.Drawing.RectangleF rect = (System.Drawing.RectangleF) _params[0];
			// A numeric second argument selects (rectangle;factor). Example: (1,2,3,4) with factor
			// 2 gives (2,4,6,8).
			if (Information.IsNumeric(_params[1]))
			{
				float scale = System.Convert.ToSingle(_params[1]);
				return new System.Drawing.RectangleF(rect.X * scale , rect.Y * scale, rect.Width * scale, rect.Height * scale);
			}
			else
			{
				// support point;point
				System.Drawing.PointF p1 = (System.Drawing.PointF)_params[1];
				System.Drawing.PointF p2 = (System.Drawing.PointF)_params[2];
				float d1 = (float)Vecmath.Length(p1);
				float d2 = (float)Vecmath.Length(p2);
				// A zero length for the original point would mean dividing by zero, so an empty
				// rectangle at the origin is returned instead.
				if (d2 == 0)
				{
					return new System.Drawing.RectangleF(0, 0, 0, 0);
				}
				// Example: lengths 5 and 10 give scale 0.5, so (2,4,6,8) becomes (1,2,3,4).
				float scale = d1 / d2;
				return new System.Drawing.RectangleF(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
			}
		}

		public string Documentation
		{
			get
			{
				return this.Name + @"(rectangle;factor)
" + this.Name + "(rectangle;controlPos;originalPos)";
			}
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			System.Drawing.RectangleF rect = (System.Drawing.RectangleF)_params[0].Calc(calc, relative, this);
			// The second node is evaluated once here, and its value both decides the form and
			// serves as the control point.
			object value = _params[1].Calc(calc, relative, this);
			if (Information.IsNumeric(value))
			{
				float scale = System.Convert.ToSingle(value);
				return new System.Drawing.RectangleF(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
			}
			else
			{
				// support point;point
				System.Drawing.PointF p1 = (System.Drawing.PointF)value;
				// Both points must evaluate to PointF; otherwise the casts throw.
				System.Drawing.PointF p2 = (System.Drawing.PointF)_params[2].Calc(calc, relative, this);
				float d1 = (float)Vecmath.Length(p1);
				float d2 = (float)Vecmath.Length(p2);
				if (d2 == 0)
				{
					return new System.Drawing.RectangleF(0, 0, 0, 0);
				}
				float scale = d1 / d2;
				return new System.Drawing.RectangleF(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
			}
		}
	}
}
