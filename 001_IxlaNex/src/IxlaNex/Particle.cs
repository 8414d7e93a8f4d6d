/*
 * Holds the mutable state of one particle that EmitterElement creates and advances: position,
 * speed and its rate of change, heading, spin rate (Turn), accumulated spin angle (Rotate) and age
 * (LifeTime). Each property reads or writes its field with no checks.
 */
using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// 描述一个粒子。
	/// </summary>
	public class Particle
	{
		protected PointF m_position;
		protected float m_speed;
		protected float m_accelerate;
		/// <summary>
		/// In radians, since EmitterElement passes it to Math.Cos and Math.Sin.
		/// </summary>
		protected float m_direction;
		protected float m_turn;
		protected float m_rotate;
		protected float m_lifeTime;

		public PointF Position
		{
			get
			{
				return m_position;
			}
			set
			{
				m_position = value;
			}
		}
		public float Speed
		{
			get
			{
				return m_speed;
			}
			set
			{
				m_speed = value;
			}
		}
		public float Accelerate
		{
			get
			{
				return m_accelerate;
			}
			set
			{
				m_accelerate = value;
			}
		}
		public float Direction
		{
			get
			{
				return m_direction;
			}
			set
			{
				m_direction = value;
			}
		}
		public float Turn
		{
			get
			{
				return m_turn;
			}
			set
			{
				m_turn = value;
			}
		}
		public float Rotate
		{
			get
			{
				return m_rotate;
			}
			set
			{
				m_rotate = value;
			}
		}

		public float LifeTime
		{
			get
			{
				return m_lifeTime;
			}
			set
			{
				m_lifeTime = value;
			}
		}

		public Particle()
		{

		}
	}
}
