using System.Drawing;
using IxlaNex;

namespace Game
{
	/// <summary>
	/// This figure behaviour moves the figure according to the defined speed.
	/// </summary>
	public class SpeedBehaviour : IMove
	{
		private string m_figure;
		private PointF m_speed;

		/// <summary>
		/// Initializes the speed behaviour.
		/// </summary>
		/// <param name="figure">The name of the figure to move.</param>
		/// <param name="speed">The speed to move the figure with.</param>
		public SpeedBehaviour( string figure, PointF speed )
		{
			m_figure = figure;
			m_speed = speed;
		}

		#region IMove Medlemmer

		/// <summary>
		/// Adds the speed to the offset once per step, so a speed of (2, -1) moves the figure 20
		/// units right and 10 units up over 10 steps.
		/// </summary>
		public void DoNextStep( StickmanDocument scene )
		{
			// Expects the figure to exist in the scene; its offset is read and written without a
			// check.
			QuarinoDocument e = scene.GetFigure( m_figure );
			PointF offset = e.Placement.Offset;
			e.Placement.Offset = new PointF( offset.X + m_speed.X, offset.Y + m_speed.Y );
		}
		#endregion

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


		public PointF Speed
		{
			set
			{
				m_speed = value;
			}
			get
			{
				return m_speed;
			}
		}
	}
}
