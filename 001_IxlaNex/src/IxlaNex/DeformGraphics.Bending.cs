namespace IxlaNex
{
	using System.Drawing;

	/// <summary>
	/// The bending of DeformGraphics: points drawn under the current transform are taken back
	/// into the space of the deform, where its base and control points lie, and moved there as a
	/// DeformElement with the same points moves them.
	/// </summary>
	public partial class DeformGraphics
	{
		private DeformElement m_deform;

		/// <summary>
		/// Moves the points in place; the wrapped graphics draws them under the transform it had
		/// when this object was made.
		/// </summary>
		public void TransformPoints(PointF[] points)
		{
			m_transform.TransformPoints(points);
			m_oldTransformInverse.TransformPoints(points);
			if (m_deform == null)
			{
				m_deform = new DeformElement();
				m_deform.BasePoints = new PointCollection(m_basePoints);
				m_deform.ControlPoints = new PointCollection(m_controlPoints);
			}
			m_deform.TransformPoints(points);
		}

		/// <summary>
		/// The moved corners, grid[x, y], of m_units by m_units cells over the image drawn at
		/// (x, y), or null when there is nothing to bend.
		/// </summary>
		private PointF[,] ComputeGrid(Bitmap image, float x, float y)
		{
			if (m_basePoints == null || m_controlPoints == null || m_basePoints.Length == 0 || m_basePoints.Length != m_controlPoints.Length)
				return null;
			int units = m_units < 1 ? 1 : m_units;
			int n = units + 1;
			PointF[] flat = new PointF[n * n];
			for (int j = 0; j < n; j++)
				for (int i = 0; i < n; i++)
					flat[j * n + i] = new PointF(x + image.Width * i / (float)units, y + image.Height * j / (float)units);
			TransformPoints(flat);
			PointF[,] grid = new PointF[n, n];
			for (int j = 0; j < n; j++)
				for (int i = 0; i < n; i++)
					grid[i, j] = flat[j * n + i];
			return grid;
		}
	}
}
