using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using ExpressionLib;
using IxlaNex;

namespace CrossLib
{
	/// <summary>
	/// An area as a list of closed polygons, read with the even-odd rule. It is built from
	/// rectangles, ellipses, polygons, curves, graphics paths or a region expression, and combined
	/// with Union, Intersect and Exclude through a CrossGraph.
	/// </summary>
	public class CrossShape
	{
		private ArrayList m_polygons = new ArrayList();

		public CrossShape()
		{
		}

		private CrossShape(PointF[][] polygons)
		{
			foreach (PointF[] p in polygons)
				m_polygons.Add(p);
		}

		/// <summary>
		/// Copies of the polygons, so a caller may change them in place.
		/// </summary>
		public PointF[][] GetPolygons()
		{
			PointF[][] ret = new PointF[m_polygons.Count][];
			for (int i = 0; i < ret.Length; i++)
				ret[i] = (PointF[])((PointF[])m_polygons[i]).Clone();
			return ret;
		}

		public static CrossShape FromPolygon(PointCollection points)
		{
			CrossShape shape = new CrossShape();
			shape.m_polygons.Add(points.GetPoints());
			return shape;
		}

		/// <summary>
		/// The closed cardinal curve through points, as a CurveElement draws it, flattened.
		/// </summary>
		public static CrossShape FromCurve(PointCollection points)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddClosedCurve(points.GetPoints());
			return FromTextGraphicsPath(path, true);
		}

		public static CrossShape FromRectangle(RectangleF rect)
		{
			CrossShape shape = new CrossShape();
			shape.m_polygons.Add(new PointF[] {
				new PointF(rect.Left, rect.Top),
				new PointF(rect.Right, rect.Top),
				new PointF(rect.Right, rect.Bottom),
				new PointF(rect.Left, rect.Bottom)});
			return shape;
		}

		public static CrossShape FromEllipse(RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(rect);
			return FromTextGraphicsPath(path, true);
		}

		/// <summary>
		/// Flattens path and gives one polygon per figure. With fill false the figures are
		/// outlines to stroke, and open ones are kept even when shorter than three points.
		/// </summary>
		public static CrossShape FromTextGraphicsPath(GraphicsPath path, bool fill)
		{
			CrossShape shape = new CrossShape();
			if (path.PointCount == 0)
				return shape;
			GraphicsPath flat = (GraphicsPath)path.Clone();
			flat.Flatten();
			PointF[] points = flat.PathPoints;
			byte[] types = flat.PathTypes;
			ArrayList figure = new ArrayList();
			for (int i = 0; i < points.Length; i++)
			{
				if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start && figure.Count > 0)
				{
					shape.AddFigure(figure, fill);
					figure = new ArrayList();
				}
				figure.Add(points[i]);
			}
			shape.AddFigure(figure, fill);
			flat.Dispose();
			return shape;
		}

		private void AddFigure(ArrayList figure, bool fill)
		{
			if (figure.Count == 0 || (fill && figure.Count < 3))
				return;
			m_polygons.Add((PointF[])figure.ToArray(typeof(PointF)));
		}

		/// <summary>
		/// Rebuilds the area of a region expression from its tree: the region functions give their
		/// outlines, Union, Intersect and Exclude combine them, a variable stands for its own
		/// expression, and a function that maps points (Transform, InvTransform, Deform, ...) is
		/// run on each polygon. Any other region value is read from its scans. Returns null when
		/// the expression gives no region.
		/// </summary>
		public static CrossShape FromExpression(ExpressionTreeNode node, ICalculator calc, IVariable relative)
		{
			if (node == null)
				return null;
			ExpressionTreeNode[] sub = node.SubNodes;
			if (node.NodeType == ExpressionTreeNode.NODE_TYPE.VARIABLE)
			{
				string name = (string)node.Value;
				// ".Region" names a property of the relative variable.
				if (name.StartsWith(".") && relative != null)
					name = relative.Name + name;
				if (calc.ContainsExpression(name))
				{
					Expression e = calc.GetExpressionObject(name);
					if (e != null && e.Tree != null)
						return FromExpression(e.Tree, calc, relative);
				}
			}
			else if (node.NodeType == ExpressionTreeNode.NODE_TYPE.FUNCTION && sub != null && sub.Length > 0)
			{
				string name = (string)node.Value;
				switch (name)
				{
					case "Union":
					case "Intersect":
					case "Exclude":
					{
						CrossShape ret = FromExpression(sub[0], calc, relative);
						for (int i = 1; i < sub.Length && ret != null; i++)
						{
							CrossShape other = FromExpression(sub[i], calc, relative);
							if (other == null)
								return null;
							if (name == "Union")
								ret = Union(ret, other);
							else if (name == "Intersect")
								ret = Intersect(ret, other);
							else
								ret = Exclude(ret, other);
						}
						return ret;
					}
					case "RectangleRegion":
						return FromRectangle((RectangleF)sub[0].Calc(calc, relative, null));
					case "EllipseRegion":
						return FromEllipse((RectangleF)sub[0].Calc(calc, relative, null));
					case "PolygonRegion":
						return FromPolygon((PointCollection)sub[0].Calc(calc, relative, null));
					case "CurveRegion":
						return FromCurve((PointCollection)sub[0].Calc(calc, relative, null));
					case "PolygonShapeRegion":
						return FromExpression(sub[0], calc, relative);
					case "Region":
					{
						// A shape variable gives the outline it draws, as the Region function
						// reads it.
						object shape = sub[0].Calc(calc, relative, null);
						if (shape == null || shape is Region)
							break;
						System.Reflection.MethodInfo method = shape.GetType().GetMethod("CreatePath", Type.EmptyTypes);
						if (method == null)
							method = shape.GetType().GetMethod("GetGraphicsPath", Type.EmptyTypes);
						if (method != null && typeof(GraphicsPath).IsAssignableFrom(method.ReturnType))
							return FromTextGraphicsPath((GraphicsPath)method.Invoke(shape, null), true);
						break;
					}
				}
				CrossShape mapped = FromMappedPoints(node, calc, relative);
				if (mapped != null)
					return mapped;
			}
			return FromRegion(node.Calc(calc, relative, null) as Region);
		}

		/// <summary>
		/// For a function whose first argument is a region and that moves points the same way
		/// when handed a point collection: the shape of the first argument with each polygon
		/// passed through the function.
		/// </summary>
		private static CrossShape FromMappedPoints(ExpressionTreeNode node, ICalculator calc, IVariable relative)
		{
			ExpressionTreeNode[] sub = node.SubNodes;
			IFunction function = calc.Functions.Item((string)node.Value);
			if (function == null || !(sub[0].Calc(calc, relative, null) is Region))
				return null;
			CrossShape source = FromExpression(sub[0], calc, relative);
			if (source == null)
				return null;
			object[] args = new object[sub.Length];
			for (int i = 1; i < sub.Length; i++)
				args[i] = sub[i].Calc(calc, relative, null);
			CrossShape ret = new CrossShape();
			foreach (PointF[] polygon in source.m_polygons)
			{
				args[0] = new PointCollection(polygon);
				PointCollection moved;
				try
				{
					moved = function.Run(args) as PointCollection;
				}
				catch (Exception)
				{
					// A function that takes no point collection there: its region is read from
					// its scans instead.
					return null;
				}
				if (moved == null)
					return null;
				ret.m_polygons.Add(moved.GetPoints());
			}
			return ret;
		}

		/// <summary>
		/// The region's scan rectangles, one polygon each.
		/// </summary>
		private static CrossShape FromRegion(Region region)
		{
			if (region == null)
				return null;
			CrossShape shape = new CrossShape();
			foreach (RectangleF r in region.GetRegionScans(new Matrix()))
				shape.m_polygons.Add(FromRectangle(r).m_polygons[0]);
			return shape;
		}

		public static CrossShape Union(CrossShape a, CrossShape b)
		{
			return new CrossShape(new CrossGraph(a, b).Combine(CrossGraph.Operation.Union));
		}

		public static CrossShape Intersect(CrossShape a, CrossShape b)
		{
			return new CrossShape(new CrossGraph(a, b).Combine(CrossGraph.Operation.Intersect));
		}

		/// <summary>
		/// The area of a without the area of b.
		/// </summary>
		public static CrossShape Exclude(CrossShape a, CrossShape b)
		{
			return new CrossShape(new CrossGraph(a, b).Combine(CrossGraph.Operation.Exclude));
		}

		/// <summary>
		/// The polygons as a Flash shape outline, e.g. for a clip region of the movie.
		/// </summary>
		public FlashLib.Shape ToSwfShape(FlashLib.Swf swf)
		{
			FlashLib.Shape shape = new FlashLib.Shape();
			foreach (PointF[] p in m_polygons)
				shape.AddPolygon(p);
			return shape;
		}
	}
}
