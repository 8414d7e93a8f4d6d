using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SvenLib
{
	/// <summary>
	/// Static 2D vector maths on PointF: sums, lengths, angles in radians (atan2, so the range is
	/// -pi..pi), distances to segments, point-in-polygon tests, Catmull-Rom curves and matrix
	/// products. Screen coordinates are assumed, with Y pointing down.
	/// </summary>
	public sealed class Vecmath
	{
		private Vecmath()
		{
		}

		public static PointF Add(PointF a, PointF b)
		{
			return new PointF(a.X + b.X, a.Y + b.Y);
		}

		public static PointF Subtract(PointF a, PointF b)
		{
			return new PointF(a.X - b.X, a.Y - b.Y);
		}

		public static PointF Multiply(PointF v, float factor)
		{
			return new PointF(v.X * factor, v.Y * factor);
		}

		/// <summary>
		/// The product that applies a first and b after it (b appended to a). Neither argument
		/// changes.
		/// </summary>
		public static Matrix Multiply(Matrix a, Matrix b)
		{
			Matrix ret = a.Clone();
			ret.Multiply(b, MatrixOrder.Append);
			return ret;
		}

		/// <summary>
		/// The inverse of m as a new matrix; m itself is left unchanged.
		/// </summary>
		public static Matrix Invert(Matrix m)
		{
			Matrix ret = m.Clone();
			ret.Invert();
			return ret;
		}

		public static float Sqrt(float value)
		{
			return (float)Math.Sqrt(value);
		}

		public static float Length(PointF v)
		{
			return (float)Math.Sqrt((double)v.X * v.X + (double)v.Y * v.Y);
		}

		/// <summary>
		/// The length of the vector v after matrix transforms it, translation left out.
		/// </summary>
		public static float Length(PointF v, Matrix matrix)
		{
			PointF[] vs = new PointF[] { v };
			matrix.TransformVectors(vs);
			return Length(vs[0]);
		}

		/// <summary>
		/// The unit vector at right angles to v: (1,0) gives (0,1). A zero vector gives (0,0).
		/// </summary>
		public static PointF Normal(PointF v)
		{
			float len = Length(v);
			if (len == 0)
				return new PointF(0, 0);
			return new PointF(-v.Y / len, v.X / len);
		}

		/// <summary>
		/// The direction of v in radians, atan2(y, x).
		/// </summary>
		public static float Angle(PointF v)
		{
			return (float)Math.Atan2(v.Y, v.X);
		}

		public static float Angle(float x, float y)
		{
			return (float)Math.Atan2(y, x);
		}

		/// <summary>
		/// angle1 - angle2 brought into the range -pi..pi.
		/// </summary>
		public static float AngleBetween(float angle1, float angle2)
		{
			double a = angle1 - angle2;
			while (a > Math.PI)
				a -= 2 * Math.PI;
			while (a < -Math.PI)
				a += 2 * Math.PI;
			return (float)a;
		}

		/// <summary>
		/// The angle from the direction of v2 to the direction of v1, in -pi..pi: 0 when both
		/// point the same way, +-pi when they are opposite.
		/// </summary>
		public static float AngleBetween(PointF v1, PointF v2)
		{
			return AngleBetween(Angle(v1), Angle(v2));
		}

		/// <summary>
		/// The distance from p to the segment from a to b.
		/// </summary>
		public static float Distance(PointF p, PointF a, PointF b)
		{
			double dx = b.X - a.X;
			double dy = b.Y - a.Y;
			double len2 = dx * dx + dy * dy;
			double t = 0;
			if (len2 > 0)
			{
				t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
				if (t < 0) t = 0;
				else if (t > 1) t = 1;
			}
			double x = a.X + dx * t - p.X;
			double y = a.Y + dy * t - p.Y;
			return (float)Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// The area enclosed by the closed polygon points, always positive.
		/// </summary>
		public static float Areal(PointF[] points)
		{
			return Math.Abs(SignedArea(points));
		}

		/// <summary>
		/// Half the shoelace sum. With Y down it is negative when the points run anticlockwise on
		/// screen, i.e. when the enclosed area lies on the left of the walk.
		/// </summary>
		private static float SignedArea(PointF[] points)
		{
			double sum = 0;
			int n = points.Length;
			for (int i = 0; i < n; i++)
			{
				PointF a = points[i];
				PointF b = points[(i + 1) % n];
				sum += (double)a.X * b.Y - (double)b.X * a.Y;
			}
			return (float)(sum / 2);
		}

		/// <summary>
		/// Whether p lies inside the closed polygon points, by the even-odd rule.
		/// </summary>
		public static bool IsInside(PointF p, PointF[] points)
		{
			bool inside = false;
			int n = points.Length;
			for (int i = 0, j = n - 1; i < n; j = i++)
			{
				PointF a = points[i];
				PointF b = points[j];
				if ((a.Y > p.Y) != (b.Y > p.Y)
					&& p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		/// <summary>
		/// Whether p lies in the area on the left (leftSide true) or on the right of the walk
		/// along the closed polygon points. The wall is margin thick, so a point closer to it than
		/// margin is not inside.
		/// </summary>
		public static bool IsInside(PointF p, PointF[] points, bool leftSide, float margin)
		{
			if (points.Length < 3)
				return false;
			bool leftIsEnclosed = SignedArea(points) < 0;
			bool inside = IsInside(p, points);
			if (leftSide != leftIsEnclosed)
				inside = !inside;
			if (inside && margin > 0)
			{
				int n = points.Length;
				for (int i = 0; i < n; i++)
				{
					if (Distance(p, points[i], points[(i + 1) % n]) < margin)
						return false;
				}
			}
			return inside;
		}

		/// <summary>
		/// Whether the angle at p2 on the left of the walk p1, p2, p3 is the larger one, i.e. the
		/// walk turns right there (on screen, Y down).
		/// </summary>
		public static bool IsLeftLargeSide(PointF p1, PointF p2, PointF p3)
		{
			double cross = (double)(p2.X - p1.X) * (p3.Y - p2.Y) - (double)(p2.Y - p1.Y) * (p3.X - p2.X);
			return cross > 0;
		}

		/// <summary>
		/// The uniform Catmull-Rom spline through p0..p3 at t (0 gives p1, 1 gives p2).
		/// </summary>
		public static PointF Catmull(PointF p0, PointF p1, PointF p2, PointF p3, float t)
		{
			return new PointF(Catmull(p0.X, p1.X, p2.X, p3.X, t), Catmull(p0.Y, p1.Y, p2.Y, p3.Y, t));
		}

		private static float Catmull(float p0, float p1, float p2, float p3, float t)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
		}

		/// <summary>
		/// Curve between pf (t = 0) and nf (t = 1) whose slopes follow the key times ppt, pt, nt,
		/// nnt of the four values, so unevenly spaced keys neither overshoot nor stall. Equal
		/// times fall back to the straight slope.
		/// </summary>
		public static float LazyCatmull(float ppf, float pf, float nf, float nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			float dt = nt - pt;
			float m1 = (nt != ppt) ? (nf - ppf) / (nt - ppt) * dt : nf - pf;
			float m2 = (nnt != pt) ? (nnf - pf) / (nnt - pt) * dt : nf - pf;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * pf + (t3 - 2 * t2 + t) * m1 + (-2 * t3 + 3 * t2) * nf + (t3 - t2) * m2;
		}

		public static PointF LazyCatmull(PointF ppf, PointF pf, PointF nf, PointF nnf, float t, float ppt, float pt, float nt, float nnt)
		{
			return new PointF(
				LazyCatmull(ppf.X, pf.X, nf.X, nnf.X, t, ppt, pt, nt, nnt),
				LazyCatmull(ppf.Y, pf.Y, nf.Y, nnf.Y, t, ppt, pt, nt, nnt));
		}

		/// <summary>
		/// Maps a uniform value u in 0..1 to the standard normal distribution (the inverse of its
		/// cumulative distribution), so 0.5 gives 0 and 0.8413 about 1.
		/// </summary>
		public static float Gauss(float u)
		{
			double p = Math.Min(Math.Max(u, 1e-7), 1 - 1e-7);
			double q = p < 0.5 ? p : 1 - p;
			double t = Math.Sqrt(-2 * Math.Log(q));
			double x = t - (2.515517 + 0.802853 * t + 0.010328 * t * t)
				/ (1 + 1.432788 * t + 0.189269 * t * t + 0.001308 * t * t * t);
			return (float)(p < 0.5 ? -x : x);
		}
	}
}
