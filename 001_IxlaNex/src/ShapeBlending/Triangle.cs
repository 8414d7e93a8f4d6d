namespace ShapeBlending
{
	/// <summary>
	/// Three corners V and the material M they are drawn with.
	/// </summary>
	public class Triangle
	{
		public Vector3f[] V = new Vector3f[3];
		public Material M;
	}
}
