using IxlaNex;

namespace Game
{
	/// <summary>
	/// Keeps a figure (usually the player) between a specified minimum Y value and maximum Y value.
	/// </summary>
	public class VerticalLimits
	{
		private float m_minY;
		private float m_maxY;
		private string m_figure;

		/// <summary>
		/// Initializes the vertical limits
		/// </summary>
		/// <param name="minY">The minimum Y value</param>
		/// <param name="maxY">The maximum Y value</param>
		/// <param name="figure">The name of the figure to keep inside the limits.</param>
		public VerticalLimits( float minY, float maxY, string figure )
		{
			m_minY = minY;
			m_maxY = maxY;
			m_figure = figure;
		}

		/// <summary>
		/// Moves the figure inside the limits.
		/// </summary>
		/// <param name="scene">Scene containing the figure.</param>
		public void DoNextStep( StickmanDocument scene )
		{
			// Clamps only Y. If minY is greater than maxY, the second check wins, so the figure
			// ends at maxY.
			QuarinoDocument e = scene.GetFigure( m_figure );
			System.Drawing.PointF pos = e.Placement.Offset;
			// pos is a struct copy, so the change has no effect until it is written back to
			// Placement.Offset below.
			if( pos.Y < m_minY ) pos.Y = m_minY;
			if( pos.Y > m_maxY ) pos.Y = m_maxY;
			e.Placement.Offset = pos;
		}

		public float MinY
		{
			set
			{
				m_minY = value;
			}
			get
			{
				return m_minY;
			}
		}

		public float MaxY
		{
			set
			{
				m_maxY = value;
			}
			get
			{
				return m_maxY;
			}
		}

		public string Figure
		{
			set
			{
				m_figure = value;
			}
			get
			{
				return m_figure;
			}
		}
	}
}
