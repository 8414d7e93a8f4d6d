/*
 * Holds functions that expressions call by name: comparisons, point and vector geometry, matrix
 * transforms, regions, a conditional, rectangle and colour components, and the state of the left
 * mouse button. Each class gives a Name and a Documentation string. It also gives two ways to run.
 * Run(object[]) takes argument values that were already computed. The explicit
 * IIntelligenceFunction.Run gets unevaluated ExpressionTreeNode arguments and computes each one on
 * demand with Calc(calc, relative, this). Arguments are cast straight to the expected type, so a
 * wrong type or too few arguments throws instead of returning a default.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using SvenLib;

namespace ExpressionLib
{
	/// <summary>
	/// Contains a comparision function Less or Equal.
	/// </summary>
	public class LessOrEqualFunction : ISharedFunction
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "LessOrEqual(a;b)    - Returns true if a is less or equal b."; }
		}

		public string Name
		{
			get{ return "LessOrEqual"; }
		}

		public object Run(object[] Params)
		{
			return Convert.ToDouble(Params[0]) <= Convert.ToDouble(Params[1]);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// Both nodes are always evaluated, a before b, and this function is passed to Calc as
			// the caller.
			return Convert.ToDouble(Params[0].Calc(calc, relative, this)) <= Convert.ToDouble(Params[1].Calc(calc, relative, this));
		}

		#endregion
	}

	/// <summary>
	/// Contains a comparision function Less.
	/// </summary>
	public class LessFunction : ISharedFunction
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "Less(a;b)   - Returns true if a is less than b."; }
		}

		public string Name
		{
			get{ return "Less"; }
		}

		public object Run(object[] Params)
		{
			// This is a strict comparison, so equal values give false.
			return Convert.ToDouble(Params[0]) < Convert.ToDouble(Params[1]);
		}

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			return Convert.ToDouble(Params[0].Calc(calc, relative, this)) < Convert.ToDouble(Params[1].Calc(calc, relative, this));
		}

		#endregion
	}

	/// <summary>
	/// Contains an geometric function Length.
	/// </summary>
	public class LengthFunction : ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Name
		{
			get{ return "Length"; }
		}

		public object Run(object[] Params)
		{
			// The argument count picks the case. One point is measured as a vector. Two points are
			// subtracted and the difference is measured. Any other count returns a boxed int 0
			// rather than the type Vecmath.Length gives.
			if(Params.Length == 1)
				return Vecmath.Length((PointF)Params[0]);
			else if(Params.Length == 2)
				return Vecmath.Length(Vecmath.Subtract((PointF)Params[0], (PointF)Params[1]));
			else
				return 0;
		}

		public string Documentation
		{
			get{ return "Length(vector)  - The length of vector.\r\nLength(point1;point2)  - The distance between two points."; }
		}

		/// <summary>
		/// Every class here that reports a version returns the same 17.
		/// </summary>
		public int Version { get{ return 17; } }

		#endregion

		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// Only the nodes of the chosen branch are evaluated, so with zero or three or more
			// arguments no node is computed.
			if (Params.Length == 1)
				return Vecmath.Length((PointF)Params[0].Calc(calc, relative, this));
			else if (Params.Length == 2)
				return Vecmath.Length(Vecmath.Subtract((PointF)Params[0].Calc(calc, relative, this), (PointF)Params[1].Calc(calc, relative, this)));
			else
				return 0;
		}

		#endregion
	}

	/// <summary>
	/// Left mouse button function. Returns true if left button is clicked.
	/// </summary>
	public class LeftMouseButtonFunction : IRandomFunction, IxlaNex.ICompability
	{
		/// <summary>
		/// This is the control whose mouse events drive the state. When the document has no
		/// control, no handler is attached and the state stays 0.
		/// </summary>
		Control m_control;
		/// <summary>
		/// Holds 1 while the left button is down and 0 otherwise. It is an int, so callers get a
		/// boxed int and not a bool.
		/// </summary>
		int m_leftDown = 0;

		public LeftMouseButtonFunction(IxlaNex.QuarinoDocument doc)
		{
			m_control = doc.Control;
			// Handlers are attached only when a control exists. The state changes only through
			// these two events.
			if(m_control != null)
			{
				m_control.MouseDown += new MouseEventHandler(m_control_MouseDown);
				m_control.MouseUp += new MouseEventHandler(m_control_MouseUp);
			}
		}


		#region IRandomFunction Members

		public string Documentation
		{
			get{ return "LeftMouseButton()     - Returns true if left mouse button is down"; }
		}

		public string Name
		{
			get{ return "LeftMouseButton"; }
		}

		public object Run(object[] Params)
		{
			// Returns the last state the events recorded; any parameters are ignored.
			return m_leftDown;
		}

		#endregion

		private void m_control_MouseDown(object sender, MouseEventArgs e)
		{
			// Only the left button sets the flag; right or middle presses leave it as it is.
			if(e.Button == MouseButtons.Left)
				m_leftDown = 1;
		}

		private void m_control_MouseUp(object sender, MouseEventArgs e)
		{
			// Releasing another button does not clear the flag, even while the left button is
			// still held.
			if(e.Button == MouseButtons.Left)
				m_leftDown = 0;
		}

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion

		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// No argument node is evaluated; the result comes only from the event-driven field.
			return m_leftDown;			
		}

		#endregion
	}

	
	/// <summary>
	/// Determines whether left or right large side function .
	/// </summary>
	public class IsLeftLargeSideFunction : ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "IsLeftLargeSide(point1;point2;point3)   -   Returns true if the left side of points has largest angle."; }
		}

		public string Name
		{
			get{ return "IsLeftLargeSide"; }
		}

		public object Run(object[] Params)
		{
			// The three arguments must already be PointF values; the result is whatever
			// Vecmath.IsLeftLargeSide returns for them in this order.
			return Vecmath.IsLeftLargeSide((PointF)Params[0], (PointF)Params[1], (PointF)Params[2]);
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// The three nodes are evaluated in argument order, point1 first.
			return Vecmath.IsLeftLargeSide(
				(PointF)Params[0].Calc(calc, relative, this), 
				(PointF)Params[1].Calc(calc, relative, this), 
				(PointF)Params[2].Calc(calc, relative, this)
				);
		}
		#endregion

	}

	
	/// <summary>
	/// Returns true or false depends on whether point is inside closed area.
	/// </summary>
	public class IsInsideFunction : ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "IsInside(point;points;leftSide;margin)    -   Returns true if point is inside\r\n   closed area by given points.\r\n   leftSide    - true if leftside is in.\r\n   margin      - a margin added to the wall."; }
		}

		public string Name
		{
			get{ return "IsInside"; }
		}

		public object Run(object[] Params)
		{
			// The second argument must be a PointCollection, and its GetPoints array is passed on.
			// leftSide and margin go through Convert, so any convertible value, such as an int
			// margin, is accepted.
			return Vecmath.IsInside((PointF)Params[0], ((IxlaNex.PointCollection)Params[1]).GetPoints(), Convert.ToBoolean(Params[2]), Convert.ToSingle(Params[3]));
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// All four nodes are evaluated left to right before Vecmath.IsInside runs.
			return Vecmath.IsInside((PointF)Params[0].Calc(calc, relative, this), ((IxlaNex.PointCollection)Params[1].Calc(calc, relative, this)).GetPoints(), Convert.ToBoolean(Params[2].Calc(calc, relative, this)), Convert.ToSingle(Params[3].Calc(calc, relative, this)));
		}
		#endregion
	}
	
	/// <summary>
	/// A function for transforming a vector from globale 2D space to a 2D space transformed with Matrix.
	/// </summary>
	public class InvTransformVectorFunction : IVariableReferencePropertyUsage, ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Name
		{
			get{ return "InvTransformVector"; }
		}

		public object Run(object[] Params)
		{
			// The vector passes through VectorToParent of each matrix in argument order. With only
			// the vector given, the loop does nothing and the vector comes back unchanged.
			PointF fp = (PointF)Params[0];

			for(int i=1;i<Params.Length;i++)
			{
				IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i];
				fp = me.VectorToParent(fp);
			}

			return fp;
		}

		public string Documentation
		{
			get{ return "InvTransformVector(vector;matrix1;matrix2;...)"; }
		}

		/// <summary>
		/// Returns the four MatrixElement property names for that type only; for any other type it
		/// returns null.
		/// </summary>
		public string[] GetDependices(Type type)
		{
			if(ReferenceEquals(type, typeof(IxlaNex.MatrixElement)))
				return new string[]{"Offset", "Rotate", "Shear", "Scale"};
			return null;
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			PointF fp = (PointF)Params[0].Calc(calc, relative, this);

			for(int i=1;i<Params.Length;i++)
			{
				IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i].Calc(calc, relative, this);
				fp = me.VectorToParent(fp);
			}

			return fp;
		}
		#endregion
	}

	
	/// <summary>
	/// A function for transforming point or pointcollection from globale 2D space to space transformed with Matrix
	/// </summary>
	public class InvTransformFunction : IVariableReferencePropertyUsage, ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Name
		{
			get{ return "InvTransform"; }
		}

		/// <summary>
		/// Applies PointToParent of each matrix in array order, so matrices[0] acts first; an empty
		/// array returns the point unchanged.
		/// </summary>
		public static PointF InvTransform(PointF point, IxlaNex.MatrixElement[] matrices)
		{
			for(int i=0;i<matrices.Length;i++)
			{
				point = matrices[i].PointToParent(point);
			}
			return point;
		}

		/// <summary>
		/// Combines the matrices into one, so all points share a single TransformPoints call. This
		/// path uses each element's Matrix property, not PointToParent.
		/// </summary>
		public static IxlaNex.PointCollection InvTransform(IxlaNex.PointCollection pointCollection, IxlaNex.MatrixElement[] matrices)
		{
			PointF[] points = pointCollection.GetPoints();
			// A new Matrix starts as the identity, so an empty matrices array leaves the points
			// where they are.
			Matrix mtmp = new Matrix();
			// Matrix.Multiply prepends by default, and looping from last to first gives
			// matrices[0]·…·matrices[n-1]. In GDI+ row-vector form, that applies matrices[0]
			// first, as the point overload does.
			for(int i=matrices.Length-1;i>=0;i--)
			{
				mtmp.Multiply(((IxlaNex.MatrixElement)matrices[i]).Matrix);
			}
			mtmp.TransformPoints(points);
			
			return new IxlaNex.PointCollection(points);
		}

		public object Run(object[] Params)
		{
			// The runtime type of the first argument picks the branch: PointF, PointCollection or
			// Region. Any other value is returned unchanged and the matrix arguments are ignored.
			if (Params[0] is PointF)
			{
				PointF fp = (PointF)Params[0];

				// This is the same per-point chain as the static helper, with the matrices taken
				// from arguments 1 onward.
				for(int i=1;i<=Params.Length-1;i++)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i];
					fp = me.PointToParent(fp);
				}

				return fp;
			}
			else if (Params[0] is IxlaNex.PointCollection)
			{
				PointF[] points = ((IxlaNex.PointCollection)Params[0]).GetPoints();
				Matrix mtmp = new Matrix();
				// The matrices are composed as in the static PointCollection overload, with
				// argument 1 acting first on the points.
				for(int i=Params.Length - 1;i>=1;i--)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i];
					mtmp.Multiply(me.Matrix);
				}
				mtmp.TransformPoints(points);
			
				return new IxlaNex.PointCollection(points);
			}
			else if (Params[0] is Region)
			{
				// The region is cloned so that Transform does not change the caller's region.
				Region r = ((Region)Params[0]).Clone();
				Matrix mtmp = new Matrix();
				for(int i=Params.Length - 1;i>=1;i--)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i];
					mtmp.Multiply(me.Matrix);
				}
				r.Transform(mtmp);
			
				return r;
			}

			return Params[0];
		}

		public string Documentation
		{
			get{ return "InvTransform(point;matrix1;matrix2;...)\r\nInvTransform(points;matrix1;matrix2;...)\r\nInvTransform(region;matrix1;matrix2;...)"; }
		}

		public string[] GetDependices(Type type)
		{
			if(ReferenceEquals(type, typeof(IxlaNex.MatrixElement)))
				return new string[]{"Offset", "Rotate", "Shear", "Scale"};
			return null;
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// The first node is evaluated once and its type picks the branch. Matrix nodes are
			// evaluated only inside that branch, and for collections and regions they are
			// evaluated from last to first.
			object o = Params[0].Calc(calc, relative, this);
			if (o is PointF)
			{
				PointF fp = (PointF)o;

				for(int i=1;i<=Params.Length-1;i++)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i].Calc(calc, relative, this);
					fp = me.PointToParent(fp);
				}

				return fp;
			}
			else if (o is IxlaNex.PointCollection)
			{
				PointF[] points = ((IxlaNex.PointCollection)o).GetPoints();
				Matrix mtmp = new Matrix();
				for(int i=Params.Length - 1;i>=1;i--)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i].Calc(calc, relative, this);
					mtmp.Multiply(me.Matrix);
				}
				mtmp.TransformPoints(points);
			
				return new IxlaNex.PointCollection(points);
			}
			else if (o is Region)
			{
				// Cloning keeps the region held by the first node unchanged by the transform.
				Region r = ((Region)o).Clone();
				Matrix mtmp = new Matrix();
				for(int i=Params.Length - 1;i>=1;i--)
				{
					IxlaNex.MatrixElement me = (IxlaNex.MatrixElement)Params[i].Calc(calc, relative, this);
					mtmp.Multiply(me.Matrix);
				}
				r.Transform(mtmp);
			
				return r;
			}
			// For an unhandled type, no matrix node is evaluated and the computed value is passed
			// through.
			return o;
		}
		#endregion
	}
	
	/// <summary>
	/// Gets the intersecting region of region1 and region2.
	/// </summary>
	public class IntersectFunction : IxlaNex.ICompability, ISharedFunction, IIntelligenceFunction, IFunction
	{
		#region ISharedFunction Members

		public string Name
		{
			get{ return "Intersect"; }
		}

		public object Run(object[] Params)
		{
			// Both arguments must be Regions. The intersection is computed on a clone of r1, so
			// neither input is changed, and the caller gets a new Region.
			Region r1 = (Region)Params[0];
			Region r2 = (Region)Params[1];

			Region r3 = r1.Clone();
			r3.Intersect(r2);

			return r3;
		}

		public string Documentation
		{
			get{ return "Intersect(region1;region2)"; }
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// region1 is evaluated before region2, and the clone again keeps both results
			// unchanged.
			Region r1 = (Region)Params[0].Calc(calc, relative, this);
			Region r2 = (Region)Params[1].Calc(calc, relative, this);

			Region r3 = r1.Clone();
			r3.Intersect(r2);

			return r3;	
		}

		#endregion

	}
	
	
	/// <summary>
	/// Returns the point inside circle that is nearest point given in parameter.
	/// </summary>
	public class InsideFunction : ISlackFunction, ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "Inside(controlPoint;center;radius)     - Get the closest point to controlPoint inside circle"; }
		}

		public string Name
		{
			get{ return "Inside"; }
		}

		public object Run(object[] Params)
		{
			PointF p0 = (PointF)Params[0];
			PointF p1 = (PointF)Params[1];
			float radius = Convert.ToSingle(Params[2]);

			// The offset of controlPoint from the center decides the result. For center (0,0),
			// radius 5 and controlPoint (3,4), the length 5 is not above the radius, so (3,4) is
			// returned as is.
			PointF point = Vecmath.Subtract(p0, p1);

			if(Vecmath.Length(point) <= radius)
				return p0;

			// Outside the circle, the result is the center plus radius along the offset's angle,
			// which is a point on the circle edge.
			float a = Vecmath.Angle(point);
			return Vecmath.Add(p1, new PointF((float)Math.Cos(a) * radius, (float)Math.Sin(a) * radius));
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			PointF p0 = (PointF)Params[0].Calc(calc, relative, this);
			PointF p1 = (PointF)Params[1].Calc(calc, relative, this);
			// Nodes are evaluated in the order controlPoint, center, radius; then the same clamp
			// as Run applies.
			float radius = Convert.ToSingle(Params[2].Calc(calc, relative, this));

			PointF point = Vecmath.Subtract(p0, p1);

			if(Vecmath.Length(point) <= radius)
				return p0;

			float a = Vecmath.Angle(point);
			return Vecmath.Add(p1, new PointF((float)Math.Cos(a) * radius, (float)Math.Sin(a) * radius));
		}
		#endregion
	}
	
	/// <summary>
	/// Returns an infinity region.
	/// </summary>
	public class InfiniteRegion : ISharedFunction
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "InfiniteRegion()    - Returns an infinity region"; }
		}

		public string Name
		{
			get{ return "InfiniteRegion"; }
		}

		public object Run(object[] Params)
		{
			// Each call returns a new Region; a parameterless Region already starts infinite, and
			// MakeInfinite makes that explicit.
			Region region = new Region();
			region.MakeInfinite();

			return region;
		}

		#endregion

		/// <summary>
		/// InfiniteRegion does not declare ICompability, so this Version is reached only through
		/// the class type.
		/// </summary>
		public int Version { get{ return 17; } }


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// Argument nodes are not evaluated; every call gives a fresh infinite region.
			Region region = new Region();
			region.MakeInfinite();

			return region;
		}
		#endregion
	}

	
	/// <summary>
	/// Summary description for IfFunction.
	/// </summary>
	public class IfFunction : ISharedFunction
	{
		#region ISharedFunction Members

		public string Name
		{
			get{ return "If"; }
		}

		public object Run(object[] Params)
		{
			// Both branch values arrive already computed; only the choice between them is made
			// here, through Convert.ToBoolean.
			if(Convert.ToBoolean(Params[0]))
				return Params[1];
			else
				return Params[2];
		}

		public string Documentation
		{
			get{ return "If(logical;trueValue;falseValue)"; }
		}

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// Only the condition and the chosen branch are evaluated, so If(false;x;y) computes y
			// and never x, and errors or side effects in x cannot happen.
			if(Convert.ToBoolean(Params[0].Calc(calc, relative, this)))
				return Params[1].Calc(calc, relative, this);
			else
				return Params[2].Calc(calc, relative, this);
		}
		#endregion

	}

	
	/// <summary>
	/// Height function.
	/// </summary>
	public class HeightFunction : ISharedFunction, IxlaNex.ICompability
	{
		#region ISharedFunction Members

		public string Documentation
		{
			get{ return "Height(rectangle)   - Gets the Height component of rectangle."; }
		}

		public string Name
		{
			get{ return "Height"; }
		}

		public object Run(object[] Params)
		{
			// The argument must box a RectangleF; a boxed integer Rectangle fails the unboxing
			// cast. The result is the float Height.
			return ((RectangleF)Params[0]).Height;
		}

		#endregion

		#region ICompability Members

		public int Version { get{ return 17; } }

		#endregion


		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			return ((RectangleF)Params[0].Calc(calc, relative, this)).Height;
		}
		#endregion

	}

	
	/// <summary>
	/// Green function.
	/// </summary>
	public class GreenFunction : ISharedFunction
	{
		public GreenFunction()
		{
		}

		#region ISharedFunction Members

		public string Name
		{
			get { return "Green"; }
		}

		public string Documentation
		{
			get { return "Green(color)"; }
		}

		public object Run(object[] Params)
		{
			// Returns the green channel as a boxed byte from 0 to 255.
			return ((Color)Params[0]).G;
		}

		#endregion

		#region IIntelligenceFunction Members

		object IIntelligenceFunction.Run(ExpressionTreeNode[] Params, ICalculator calc, IVariable relative)
		{
			// The node must evaluate to a Color; its G byte is returned just as Run does.
			return ((Color)Params[0].Calc(calc, relative, this)).G;
		}
		#endregion

	}
}
