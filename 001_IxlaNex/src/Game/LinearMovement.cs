using System;
using System.Drawing;
using IxlaNex;

namespace Game
{
	/// <summary>
	/// Moves a figure in a straight line towards a target point, a fixed distance each step, and
	/// stops on the target.
	/// </summary>
	public class LinearMovement : IMove
	{
		private PointF m_target;
		private string m_figure;
		private float m_speed;
		private PointF m_start;
		private bool m_isStarted = false;
		private bool m_isDone = false;

		/// <summary>
		/// Initializes the movement.
		/// </summary>
		/// <param name="target">The point to move the figure to.</param>
		/// <param name="figure">The name of the figure to move.</param>
		/// <param name="speed">The distance moved each step.</param>
		public LinearMovement( PointF target, string figure, float speed )
		{
			m_target = target;
			m_figure = figure;
			m_speed = speed;
		}

		#region IMove Members

		/// <summary>
		/// The figure's offset at the first step is where the movement starts.
		/// </summary>
		public void DoNextStep( StickmanDocument scene )
		{
			QuarinoDocument e = scene.GetFigure( m_figure );
			PointF pos = e.Placement.Offset;
			if( !m_isStarted )
			{
				m_start = pos;
				m_isStarted = true;
			}
			float dx = m_target.X - pos.X;
			float dy = m_target.Y - pos.Y;
			float dist = (float)Math.Sqrt( dx * dx + dy * dy );
			if( dist <= m_speed )
			{
				pos = m_target;
				m_isDone = true;
			}
			else
			{
				pos = new PointF( pos.X + dx / dist * m_speed, pos.Y + dy / dist * m_speed );
			}
			e.Placement.Offset = pos;
		}
		#endregion

		public bool IsDone
		{
			get
			{
				return m_isDone;
			}
		}

		/// <summary>
		/// The share of the way covered, from 0 before the first step to 1 on the target.
		/// </summary>
		public float Progress( StickmanDocument scene )
		{
			if( !m_isStarted )
				return 0;
			PointF pos = scene.GetFigure( m_figure ).Placement.Offset;
			float total = Distance( m_start, m_target );
			if( total == 0 )
				return 1;
			float progress = 1 - Distance( pos, m_target ) / total;
			return Math.Max( 0, Math.Min( 1, progress ) );
		}

		private static float Distance( PointF a, PointF b )
		{
			return (float)Math.Sqrt( ( b.X - a.X ) * ( b.X - a.X ) + ( b.Y - a.Y ) * ( b.Y - a.Y ) );
		}
	}
}
