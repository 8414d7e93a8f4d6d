namespace ShapeBlending
{
	/// <summary>
	/// A point or direction in space, with the sums and products BSP needs.
	/// </summary>
	public struct Vector3f
	{
		public float X, Y, Z;

		public Vector3f(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3f operator +(Vector3f a, Vector3f b)
		{
			return new Vector3f(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3f operator -(Vector3f a, Vector3f b)
		{
			return new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3f operator *(Vector3f a, float f)
		{
			return new Vector3f(a.X * f, a.Y * f, a.Z * f);
		}

		public float DotProduct(Vector3f v)
		{
			return X * v.X + Y * v.Y + Z * v.Z;
		}

		public Vector3f CrossProduct(Vector3f v)
		{
			return new Vector3f(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
		}
	}
}
