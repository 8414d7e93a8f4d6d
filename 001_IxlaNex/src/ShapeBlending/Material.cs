namespace ShapeBlending
{
	/// <summary>
	/// What a triangle is drawn with; MaterialManager keeps them by name and BSP hands them on
	/// to the pieces of a cut triangle.
	/// </summary>
	public class Material
	{
	}
}
