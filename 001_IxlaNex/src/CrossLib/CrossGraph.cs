using System;
using System.Collections;
using System.Drawing;
using IxlaNex;
using SvenLib;

namespace CrossLib
{
	/// <summary>
	/// The crossing graph of the polygons of two shapes. Every edge is cut where it meets another
	/// edge (a CrossPoint holding one CrossPath per cut edge), and Combine keeps the pieces where
	/// the combined area changes from outside to inside, joined into closed outlines. Holes are
	/// bridged into the outline around them, so each result polygon can be filled on its own.
	/// </summary>
	public class CrossGraph
	{
		public enum Operation
		{
			Union,
			Intersect,
			Exclude
		}

		private ArrayList m_polygons = new ArrayList();
		private ArrayList m_crossPoints = new ArrayList();
		private CrossPointTreeNode m_tree = null;
		private CrossResult m_result = new CrossResult();
		// Per polygon, per edge: the points where the edge is cut, as CrossPaths whose Time
		// orders them along the edge.
		private ArrayList m_cuts = new ArrayList();
		private Hashtable m_pathPoints = new Hashtable();

		public CrossGraph(CrossShape a, CrossShape b)
		{
			AddShape(a, 0);
			AddShape(b, 1);
			ComputeCrossings();
		}

		public int PointCount(int polygon)
		{
			return ((CrossPolygon)m_polygons[polygon]).Points.Count;
		}

		public PointCollection Points(int polygon)
		{
			return ((CrossPolygon)m_polygons[polygon]).Points;
		}

		public ArrayList CrossPoints
		{
			get { return m_crossPoints; }
		}

		private void AddShape(CrossShape shape, int shapeIndex)
		{
			foreach (PointF[] points in shape.GetPolygons())
			{
				if (points.Length < 2)
					continue;
				CrossPolygon p = new CrossPolygon();
				p.Points = new PointCollection(points);
				p.Shape = shape;
				p.ShapeIndex = shapeIndex;
				p.Bounds = BoundsOf(points, 0, points.Length);
				int blocks = (points.Length + CrossPolygon.SUB_BLOCK_SIZE - 1) / CrossPolygon.SUB_BLOCK_SIZE;
				p.SubBounds = new RectangleF[blocks];
				for (int i = 0; i < blocks; i++)
				{
					// A block holds its edges, so it ends at the first point of the next block.
					p.SubBounds[i] = BoundsOf(points, i * CrossPolygon.SUB_BLOCK_SIZE, CrossPolygon.SUB_BLOCK_SIZE + 1);
				}
				m_polygons.Add(p);
				ArrayList[] cuts = new ArrayList[points.Length];
				for (int i = 0; i < cuts.Length; i++)
					cuts[i] = new ArrayList();
				m_cuts.Add(cuts);
			}
		}

		private static RectangleF BoundsOf(PointF[] points, int start, int count)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = start; i < start + count; i++)
			{
				PointF p = points[i % points.Length];
				minX = Math.Min(minX, p.X);
				minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X);
				maxY = Math.Max(maxY, p.Y);
			}
			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}

		private static bool Touches(RectangleF a, RectangleF b)
		{
			return a.Left <= b.Right && b.Left <= a.Right && a.Top <= b.Bottom && b.Top <= a.Bottom;
		}

		/// <summary>
		/// Cuts every pair of edges that meet, within a polygon too, so self-crossings split as
		/// well.
		/// </summary>
		private void ComputeCrossings()
		{
			int count = m_polygons.Count;
			for (int i = 0; i < count; i++)
			{
				CrossPolygon pi = (CrossPolygon)m_polygons[i];
				for (int j = i; j < count; j++)
				{
					CrossPolygon pj = (CrossPolygon)m_polygons[j];
					if (!Touches(pi.Bounds, pj.Bounds))
						continue;
					for (int bi = 0; bi < pi.SubBounds.Length; bi++)
					{
						for (int bj = (i == j ? bi : 0); bj < pj.SubBounds.Length; bj++)
						{
							if (!Touches(pi.SubBounds[bi], pj.SubBounds[bj]))
								continue;
							CrossBlocks(i, bi, j, bj);
						}
					}
				}
			}
		}

		private void CrossBlocks(int polyA, int blockA, int polyB, int blockB)
		{
			PointCollection a = Points(polyA);
			PointCollection b = Points(polyB);
			int na = a.Count, nb = b.Count;
			int endA = Math.Min(na, (blockA + 1) * CrossPolygon.SUB_BLOCK_SIZE);
			int endB = Math.Min(nb, (blockB + 1) * CrossPolygon.SUB_BLOCK_SIZE);
			for (int i = blockA * CrossPolygon.SUB_BLOCK_SIZE; i < endA; i++)
			{
				int startJ = blockB * CrossPolygon.SUB_BLOCK_SIZE;
				if (polyA == polyB && blockA == blockB)
					startJ = i + 1;
				for (int j = startJ; j < endB; j++)
				{
					CrossEdges(polyA, i, a[i], a[(i + 1) % na], polyB, j, b[j], b[(j + 1) % nb]);
				}
			}
		}

		/// <summary>
		/// Cuts edge a1-a2 and edge b1-b2 where they meet. A meeting at an end point uses that
		/// point itself, so the pieces share it exactly.
		/// </summary>
		private void CrossEdges(int polyA, int edgeA, PointF a1, PointF a2, int polyB, int edgeB, PointF b1, PointF b2)
		{
			const double EPS = 1e-9;
			double rx = a2.X - a1.X, ry = a2.Y - a1.Y;
			double sx = b2.X - b1.X, sy = b2.Y - b1.Y;
			double qx = b1.X - a1.X, qy = b1.Y - a1.Y;
			double denom = rx * sy - ry * sx;
			double rr = rx * rx + ry * ry, ss = sx * sx + sy * sy;
			if (rr == 0 || ss == 0)
				return;
			if (Math.Abs(denom) <= EPS * Math.Sqrt(rr * ss))
			{
				// Parallel: only overlapping collinear edges meet; each end inside the other edge
				// cuts it.
				if (Math.Abs(qx * ry - qy * rx) > 1e-6 * Math.Sqrt(rr))
					return;
				CutAt(polyA, edgeA, a1, a2, b1);
				CutAt(polyA, edgeA, a1, a2, b2);
				CutAt(polyB, edgeB, b1, b2, a1);
				CutAt(polyB, edgeB, b1, b2, a2);
				return;
			}
			double t = (qx * sy - qy * sx) / denom;
			double u = (qx * ry - qy * rx) / denom;
			if (t < -EPS || t > 1 + EPS || u < -EPS || u > 1 + EPS)
				return;
			PointF p;
			if (u <= EPS) p = b1;
			else if (u >= 1 - EPS) p = b2;
			else if (t <= EPS) p = a1;
			else if (t >= 1 - EPS) p = a2;
			else p = new PointF((float)(a1.X + rx * t), (float)(a1.Y + ry * t));
			CutAt(polyA, edgeA, a1, a2, p);
			CutAt(polyB, edgeB, b1, b2, p);
			if (polyA != polyB && ((CrossPolygon)m_polygons[polyA]).ShapeIndex != ((CrossPolygon)m_polygons[polyB]).ShapeIndex)
			{
				m_result.AddContact(Points(polyA));
				m_result.AddContact(Points(polyB));
			}
		}

		/// <summary>
		/// Records p as a cut of the edge from1-to1 when it lies strictly between the two ends.
		/// </summary>
		private void CutAt(int polygon, int edge, PointF from1, PointF to1, PointF p)
		{
			double dx = to1.X - from1.X, dy = to1.Y - from1.Y;
			double len2 = dx * dx + dy * dy;
			double t = ((p.X - from1.X) * dx + (p.Y - from1.Y) * dy) / len2;
			if (t <= 1e-9 || t >= 1 - 1e-9)
				return;
			CrossPoint point = FindOrAdd(p);
			int n = PointCount(polygon);
			CrossPath path = new CrossPath(point.Pos, to1, from1, polygon, edge, edge + 1);
			if (point.Paths.Contains(path))
				return;
			point.Paths.Add(path);
			m_pathPoints[path] = point;
			((ArrayList[])m_cuts[polygon])[edge % n].Add(path);
		}

		private CrossPoint FindOrAdd(PointF p)
		{
			CrossPoint point = new CrossPoint(p);
			if (m_tree == null)
			{
				m_tree = new CrossPointTreeNode(point);
			}
			else
			{
				CrossPoint found = m_tree.FindByPos(point.X, point.Y);
				if (found != null)
					return found;
				m_tree.Insert(new CrossPointTreeNode(point));
			}
			m_crossPoints.Add(point);
			return point;
		}

		private static int CompareTime(object x, object y)
		{
			return ((CrossPath)x).Time.CompareTo(((CrossPath)y).Time);
		}

		private class TimeComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return CompareTime(x, y);
			}
		}

		private class Edge
		{
			public PointF From, To;
			public long FromKey, ToKey;
			public bool Used;
		}

		private static long Key(PointF p)
		{
			CrossPoint c = new CrossPoint(p);
			return ((long)c.X << 32) ^ (uint)c.Y;
		}

		/// <summary>
		/// Whether p lies in shape shapeIndex, by the even-odd rule over all its polygons.
		/// </summary>
		private bool InShape(int shapeIndex, double x, double y)
		{
			bool inside = false;
			foreach (CrossPolygon polygon in m_polygons)
			{
				if (polygon.ShapeIndex != shapeIndex)
					continue;
				if (x < polygon.Bounds.Left || x > polygon.Bounds.Right || y < polygon.Bounds.Top || y > polygon.Bounds.Bottom)
					continue;
				PointCollection pts = polygon.Points;
				int n = pts.Count;
				for (int i = 0, j = n - 1; i < n; j = i++)
				{
					PointF a = pts[i];
					PointF b = pts[j];
					if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
						inside = !inside;
				}
			}
			return inside;
		}

		private bool InResult(Operation op, double x, double y)
		{
			bool a = InShape(0, x, y);
			bool b = InShape(1, x, y);
			switch (op)
			{
				case Operation.Union:
					return a || b;
				case Operation.Intersect:
					return a && b;
				default:
					return a && !b;
			}
		}

		/// <summary>
		/// The outlines of the area that op gives, each with the area on the side of
		/// Vecmath.Normal of its edges.
		/// </summary>
		public PointF[][] Combine(Operation op)
		{
			ArrayList edges = new ArrayList();
			Hashtable seen = new Hashtable();
			TimeComparer comparer = new TimeComparer();
			for (int k = 0; k < m_polygons.Count; k++)
			{
				PointCollection pts = Points(k);
				int n = pts.Count;
				ArrayList[] cuts = (ArrayList[])m_cuts[k];
				for (int i = 0; i < n; i++)
				{
					ArrayList pieces = new ArrayList();
					pieces.Add(pts[i]);
					ArrayList sorted = new ArrayList(cuts[i]);
					sorted.Sort(comparer);
					foreach (CrossPath path in sorted)
						pieces.Add(((CrossPoint)m_pathPoints[path]).Pos);
					pieces.Add(pts[(i + 1) % n]);
					for (int j = 0; j + 1 < pieces.Count; j++)
						AddPiece(op, (PointF)pieces[j], (PointF)pieces[j + 1], edges, seen);
				}
			}
			return Chain(edges);
		}

		private void AddPiece(Operation op, PointF from1, PointF to1, ArrayList edges, Hashtable seen)
		{
			long fromKey = Key(from1), toKey = Key(to1);
			if (fromKey == toKey)
				return;
			PointF dir = Vecmath.Subtract(to1, from1);
			float len = Vecmath.Length(dir);
			PointF normal = Vecmath.Normal(dir);
			double delta = Math.Min(len * 0.25, 1e-3);
			double mx = (from1.X + to1.X) / 2.0, my = (from1.Y + to1.Y) / 2.0;
			bool plus = InResult(op, mx + normal.X * delta, my + normal.Y * delta);
			bool minus = InResult(op, mx - normal.X * delta, my - normal.Y * delta);
			if (plus == minus)
				return;
			Edge e = new Edge();
			if (plus)
			{
				e.From = from1; e.To = to1; e.FromKey = fromKey; e.ToKey = toKey;
			}
			else
			{
				e.From = to1; e.To = from1; e.FromKey = toKey; e.ToKey = fromKey;
			}
			// Edges the two shapes share are kept once.
			string id = e.FromKey + ":" + e.ToKey;
			if (seen.Contains(id))
				return;
			seen.Add(id, e);
			edges.Add(e);
		}

		/// <summary>
		/// Joins the edges end to start into closed outlines. Where several edges leave one point,
		/// the one turning furthest towards the area is taken, so outlines that only touch stay
		/// apart.
		/// </summary>
		private static PointF[][] Chain(ArrayList edges)
		{
			Hashtable starts = new Hashtable();
			foreach (Edge e in edges)
			{
				ArrayList list = (ArrayList)starts[e.FromKey];
				if (list == null)
				{
					list = new ArrayList();
					starts[e.FromKey] = list;
				}
				list.Add(e);
			}

			ArrayList outlines = new ArrayList();
			foreach (Edge first in edges)
			{
				if (first.Used)
					continue;
				ArrayList points = new ArrayList();
				Edge cur = first;
				cur.Used = true;
				points.Add(cur.From);
				while (cur.ToKey != first.FromKey)
				{
					ArrayList list = (ArrayList)starts[cur.ToKey];
					Edge next = null;
					float best = float.MinValue;
					float angleIn = Vecmath.Angle(Vecmath.Subtract(cur.To, cur.From));
					if (list != null)
					{
						foreach (Edge cand in list)
						{
							if (cand.Used)
								continue;
							float turn = Vecmath.AngleBetween(Vecmath.Angle(Vecmath.Subtract(cand.To, cand.From)), angleIn);
							if (turn > best)
							{
								best = turn;
								next = cand;
							}
						}
					}
					if (next == null)
						break;
					next.Used = true;
					points.Add(next.From);
					cur = next;
				}
				if (points.Count >= 3)
					outlines.Add((PointF[])points.ToArray(typeof(PointF)));
			}
			return BridgeHoles(outlines);
		}

		private static double Shoelace(PointF[] p)
		{
			double sum = 0;
			for (int i = 0; i < p.Length; i++)
			{
				PointF a = p[i], b = p[(i + 1) % p.Length];
				sum += (double)a.X * b.Y - (double)b.X * a.Y;
			}
			return sum;
		}

		/// <summary>
		/// Outlines that run the other way round are holes. Each hole is joined into the smallest
		/// outline around it by a cut to its nearest visible point, giving one polygon.
		/// </summary>
		private static PointF[][] BridgeHoles(ArrayList outlines)
		{
			ArrayList outers = new ArrayList();
			ArrayList holes = new ArrayList();
			foreach (PointF[] o in outlines)
			{
				if (Shoelace(o) > 0)
					outers.Add(new ArrayList(o));
				else
					holes.Add(o);
			}
			// Holes further right are joined first, so later cuts do not cross earlier ones.
			holes.Sort(new MaxXComparer());
			ArrayList result = new ArrayList();
			foreach (PointF[] hole in holes)
			{
				ArrayList outer = null;
				double bestArea = double.MaxValue;
				foreach (ArrayList o in outers)
				{
					PointF[] arr = (PointF[])o.ToArray(typeof(PointF));
					double area = Math.Abs(Shoelace(arr));
					if (area < bestArea && Vecmath.IsInside(Midpoint(hole), arr))
					{
						bestArea = area;
						outer = o;
					}
				}
				if (outer == null)
					result.Add(hole);
				else
					Bridge(outer, hole, holes);
			}
			foreach (ArrayList o in outers)
				result.Add((PointF[])o.ToArray(typeof(PointF)));
			return (PointF[][])result.ToArray(typeof(PointF[]));
		}

		private static PointF Midpoint(PointF[] p)
		{
			return new PointF((p[0].X + p[1].X) / 2, (p[0].Y + p[1].Y) / 2);
		}

		private class MaxXComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return MaxX((PointF[])y).CompareTo(MaxX((PointF[])x));
			}
		}

		private static float MaxX(PointF[] p)
		{
			float max = float.MinValue;
			foreach (PointF q in p)
				max = Math.Max(max, q.X);
			return max;
		}

		private static void Bridge(ArrayList outer, PointF[] hole, ArrayList holes)
		{
			int h = 0;
			for (int i = 1; i < hole.Length; i++)
				if (hole[i].X > hole[h].X)
					h = i;
			PointF hp = hole[h];

			int bestIndex = -1;
			float bestDist = float.MaxValue;
			int nearest = 0;
			float nearestDist = float.MaxValue;
			for (int i = 0; i < outer.Count; i++)
			{
				PointF op = (PointF)outer[i];
				float d = Vecmath.Length(Vecmath.Subtract(op, hp));
				if (d < nearestDist)
				{
					nearestDist = d;
					nearest = i;
				}
				if (d < bestDist && !CrossesAny(hp, op, outer) && !CrossesHoles(hp, op, holes))
				{
					bestDist = d;
					bestIndex = i;
				}
			}
			if (bestIndex == -1)
				bestIndex = nearest;

			ArrayList insert = new ArrayList();
			for (int i = 0; i <= hole.Length; i++)
				insert.Add(hole[(h + i) % hole.Length]);
			insert.Add(outer[bestIndex]);
			outer.InsertRange(bestIndex + 1, insert);
		}

		private static bool CrossesHoles(PointF a, PointF b, ArrayList holes)
		{
			foreach (PointF[] hole in holes)
			{
				if (CrossesAny(a, b, new ArrayList(hole)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the segment a-b crosses an edge of the closed outline inside both, ends left out.
		/// </summary>
		private static bool CrossesAny(PointF a, PointF b, ArrayList outline)
		{
			int n = outline.Count;
			for (int i = 0; i < n; i++)
			{
				PointF c = (PointF)outline[i];
				PointF d = (PointF)outline[(i + 1) % n];
				if (SegmentsCross(a, b, c, d))
					return true;
			}
			return false;
		}

		private static bool SegmentsCross(PointF a, PointF b, PointF c, PointF d)
		{
			double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
			return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
		}

		private static double Cross(PointF o, PointF a, PointF b)
		{
			return (double)(a.X - o.X) * (b.Y - o.Y) - (double)(a.Y - o.Y) * (b.X - o.X);
		}
	}
}
