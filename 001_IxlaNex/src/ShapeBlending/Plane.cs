namespace ShapeBlending
{
	/// <summary>
	/// The plane of points p with Normal·p + D = 0; Normal has length 1, so DistToPlane is the
	/// signed distance, positive on the side Normal points to.
	/// </summary>
	public class Plane
	{
		public Vector3f Normal;
		public float D;

		/// <summary>
		/// The plane through three points; seen with a, b, c running anticlockwise the normal
		/// points towards the viewer.
		/// </summary>
		public static Plane FromPoints(Vector3f a, Vector3f b, Vector3f c)
		{
			Vector3f n = (b - a).CrossProduct(c - a);
			float len = (float)System.Math.Sqrt(n.DotProduct(n));
			if (len > 0)
				n = n * (1 / len);
			Plane plane = new Plane();
			plane.Normal = n;
			plane.D = -n.DotProduct(a);
			return plane;
		}

		public float DistToPlane(Vector3f p)
		{
			return Normal.DotProduct(p) + D;
		}
	}
}
