// Part of the stand-in for the AntiGrain (AGG) renderer (see Agg.cs): a clip area for
// Agg.BeginRegion, kept as a System.Drawing path.
using System.Drawing;
using System.Drawing.Drawing2D;
using CrossLib;
using ExpressionLib;

namespace AntiGrain
{
	/// <summary>
	/// The area of a region expression as an even-odd path of its polygons.
	/// </summary>
	public class AggClip
	{
		private GraphicsPath m_path = new GraphicsPath(FillMode.Alternate);

		public GraphicsPath Path
		{
			get { return m_path; }
		}

		/// <summary>
		/// Returns null when the expression gives no region.
		/// </summary>
		public static AggClip FromExpression(ExpressionTreeNode node, ICalculator calc, IVariable relative)
		{
			CrossShape shape = CrossShape.FromExpression(node, calc, relative);
			if (shape == null)
				return null;
			AggClip clip = new AggClip();
			foreach (PointF[] polygon in shape.GetPolygons())
			{
				if (polygon.Length > 2)
					clip.m_path.AddPolygon(polygon);
			}
			return clip;
		}
	}
}
