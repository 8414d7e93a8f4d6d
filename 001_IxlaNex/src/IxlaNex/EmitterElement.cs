/*
 * Simulates a stream of particles leaving one point. Each particle starts at Position with a
 * direction, speed and spin varied by random spreads, then ages and moves as the emitter's Time
 * advances. Setting Time drives the simulation: it works out the elapsed step, adds it to a
 * creation accumulator and calls RefreshParticles, while moving Time backwards discards all
 * particles. Draw paints nothing itself but raises DrawParticle with one transform per particle.
 * Settings and time, but not live particles, are copied by Copy and CopyFrom and written by Save
 * and Read in a fixed order.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using ExpressionLib;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// 一个方向性的粒子发生器。
	/// </summary>
	public class EmitterElement: IStreamSave, IOptimizable, IVariable
	{
		/// <summary>
		/// Live Particle objects, added by CreateParticle and aged or removed by RefreshParticles;
		/// a backwards Time clears them all.
		/// </summary>
		protected ArrayList m_particles = new ArrayList();
		protected PointF m_position;
		protected float m_direction = 0.0f;
		protected float m_speed = 1.0f;
		protected float m_accelerate = 0.0f;
		protected float m_lifeTime = 10.0f;
		/// <summary>
		/// Time advanced by the latest Time assignment; negative when time went backwards.
		/// </summary>
		protected float m_step = 0.0f;
		protected float m_time = 0.0f;
		protected float m_createInterval = 1.0f;
		/// <summary>
		/// Time accumulated toward the next particle; each creation subtracts m_createInterval, and
		/// the Time setter clamps it at zero.
		/// </summary>
		protected float m_particleSum = 0.0f;
		protected float m_spin = 0.0f;
		protected float m_directionSpread = 0.0f;
		protected float m_speedSpread = 0.0f;
		protected float m_spinSpread = 0.0f;

		public delegate void DrawParticleEventHandler(object sender, EmitterDrawOperation drawOperation, IGraphics r, System.Drawing.Drawing2D.Matrix matrix);

		public event DrawParticleEventHandler DrawParticle;

		public float Time
		{
			get
			{
				return m_time;
			}
			set
			{
				// PropertyChanged is raised before m_time changes, so a handler reading Time sees
				// the old value.
				if (value != m_time && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Time"));
				}
				// Going back, for example from 5 to 2, clears every particle and makes m_step -3.
				// The accumulator is clamped to 0, and RefreshParticles acts only on a positive
				// step, so it does nothing.
				if (value < m_time)
				{
					m_particles.Clear();
				}
				// Going from 2 to 5 with CreateInterval 1 and an accumulator of 0.5 gives a step
				// of 3 and an accumulator of 3.5; one particle is created and 2.5 carries over.
				m_step = value - m_time;
				m_particleSum += m_step;
				if(m_particleSum<0.0f)
				{
					m_particleSum = 0;
				}
				this.m_time = value;
				this.RefreshParticles();
			}
		}

		public float CreateInterval
		{
			get
			{
				return m_createInterval;
			}
			set
			{
				if (value != m_createInterval && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("CreateInterval"));
				}
				m_createInterval = value;
			}
		}

		[TypeConverter(typeof(PointFConverter))]
		public PointF Position
		{
			get
			{
				return m_position;
			}
			set
			{
				if (value.X != m_position.X || value.Y != m_position.Y)
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Position"));
					}
				}
				m_position = value;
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
				if (value != m_lifeTime && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("LifeTime"));
				}
				m_lifeTime = value;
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
				if (value != m_direction && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Direction"));
				}
				m_direction = value;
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
				if (value != m_speed && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Speed"));
				}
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
				if (value != m_accelerate && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Accelerate"));
				}
				m_accelerate = value;
			}
		}
		public float Spin
		{
			get
			{
				return m_spin;
			}
			set
			{
				if (value != m_spin && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Spin"));
				}
				m_spin = value;
			}
		}
		public float DirectionSpread
		{
			get
			{
				return m_directionSpread;
			}
			set
			{
				if (value != m_directionSpread && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("DirectionSpread"));
				}
				m_directionSpread = value;
			}
		}
		public float SpeedSpread
		{
			get
			{
				return m_speedSpread;
			}
			set
			{
				if (value != m_speedSpread && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("SpeedSpread"));
				}
				m_speedSpread = value;
			}
		}
		public float SpinSpread
		{
			get
			{
				return m_spinSpread;
			}
			set
			{
				if (value != m_spinSpread && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("SpinSpread"));
				}
				m_spinSpread = value;
			}
		}
		
		/// <summary>
		/// Direction is fed to Math.Cos and Math.Sin in RefreshParticles, so it is in radians.
		/// Direction, speed and turn are each the base value plus its spread times Vecmath.Gauss of
		/// a VBMath.Rnd sample, so a spread of 0 gives exactly the base value.
		/// </summary>
		public void CreateParticle()
		{
			Particle p = new Particle();
			p.Position = m_position;
			p.Direction = Vecmath.Gauss(Microsoft.VisualBasic.VBMath.Rnd()) * m_directionSpread + m_direction;
			p.Speed = Vecmath.Gauss(Microsoft.VisualBasic.VBMath.Rnd()) * m_speedSpread + m_speed;
			p.Accelerate = m_accelerate;
			p.Turn = Vecmath.Gauss(Microsoft.VisualBasic.VBMath.Rnd()) * m_spinSpread + m_spin;
			p.Rotate = 0;
			m_particles.Add(p);
		}

		public void RefreshParticles()
		{
			if (m_step > 0.0f)
			{
				// At most one particle is created per call, even when the accumulator holds
				// several intervals; the rest carries over to later steps.
				if (m_particleSum >= m_createInterval)
				{
					CreateParticle();
					m_particleSum -= m_createInterval;
				}
				// Iterating from the end lets RemoveAt drop an item without skipping the next one.
				for (int i = m_particles.Count - 1; i >= 0; i--)
				{
					Particle p = (Particle)m_particles[i];
					// Age is tested before it grows, so a particle is dropped on the call after
					// its age passes m_lifeTime. With LifeTime 10 and step 3, a new particle is
					// aged to 3, 6, 9 and 12 over four calls and removed on the fifth.
					if (p.LifeTime > m_lifeTime)
					{
						m_particles.RemoveAt(i);
					}
					else
					{
						p.LifeTime += m_step;
						// Speed is updated before the position, so this step's move already uses
						// the new speed.
						p.Speed += p.Accelerate * m_step;
						p.Rotate += m_step * p.Turn;
						// Movement is Speed times m_step, so the distance travelled follows the
						// time advanced.
						p.Position = Vecmath.Add(p.Position, new PointF((float)Math.Cos(p.Direction) * p.Speed * m_step, (float)Math.Sin(p.Direction) * p.Speed * m_step));
					}
				}
			}
		}
		/// <summary>
		/// For each particle, builds a matrix that translates to its position, then rotates by its
		/// spin angle and its heading, each converted from radians to degrees. Matrix.Translate and
		/// Rotate prepend by default, so the rotations act in the particle's own frame before the
		/// move. Nothing is drawn unless a DrawParticle handler is attached.
		/// </summary>
		public void Draw(IGraphics g, EmitterDrawOperation drawOperation)
		{
			foreach (Particle p in m_particles)
			{
				System.Drawing.Drawing2D.Matrix particleTransform = new System.Drawing.Drawing2D.Matrix();
				particleTransform.Translate(p.Position.X, p.Position.Y);
				particleTransform.Rotate((float)(p.Rotate * 180f / Math.PI));
				particleTransform.Rotate((float)(p.Direction * 180f / Math.PI));
				if (DrawParticle != null)
				{
					DrawParticle(this, drawOperation, g, particleTransform);
				}
			}
		}

		#region IVariable 成员

		/// <summary>
		/// Returns a new emitter with the same settings, time and name, but with an empty particle
		/// list, a zero accumulator and no DrawParticle handlers.
		/// </summary>
		public IVariable Copy()
		{
			EmitterElement e = new EmitterElement();
			e.m_position = this.m_position;
			e.m_accelerate = this.m_accelerate;
			e.m_direction = m_direction;
			e.m_lifeTime = m_lifeTime;
			e.m_speed = m_speed;
			e.m_time = m_time;
			e.m_spin = m_spin;
			e.m_directionSpread = m_directionSpread;
			e.m_speedSpread = m_speedSpread;
			e.m_spinSpread = m_spinSpread;
			e.m_createInterval = m_createInterval;
			e.m_name = this.m_name;
			return e;
		}

		/// <summary>
		/// Throws InvalidCastException unless variable is an EmitterElement. Copies the same
		/// settings and time as Copy, but leaves this object's Name, particles and accumulator
		/// unchanged.
		/// </summary>
		public void CopyFrom(IVariable variable)
		{
			EmitterElement e = (EmitterElement)variable;
			this.m_position = e.m_position;
			this.m_accelerate = e.m_accelerate;
			this.m_direction = e.m_direction;
			this.m_lifeTime = e.m_lifeTime;
			this.m_speed = e.m_speed;
			this.m_time = e.m_time;
			this.m_spin = e.m_spin;
			this.m_directionSpread = e.m_directionSpread;
			this.m_speedSpread = e.m_speedSpread;
			this.m_spinSpread = e.m_spinSpread;
			this.m_createInterval = e.m_createInterval;
		}

		#endregion

		#region IStreamSave 成员

		/// <summary>
		/// Writes twelve floats that Read consumes in exactly this order; Name and particles are
		/// not stored.
		/// </summary>
		public void Save(object sender, System.IO.BinaryWriter w)
		{
			w.Write(m_position.X);
			w.Write(m_position.Y);
			w.Write(m_accelerate);
			w.Write(m_direction);
			w.Write(m_lifeTime);
			w.Write(m_speed);
			w.Write(m_time);
			w.Write(m_spin);
			w.Write(m_directionSpread);
			w.Write(m_speedSpread);
			w.Write(m_spinSpread);
			w.Write(m_createInterval);
		}

		/// <summary>
		/// Sets m_time directly rather than through the Time setter, so no particles are cleared or
		/// created and no PropertyChanged is raised.
		/// </summary>
		public void Read(object sender, System.IO.BinaryReader r)
		{
			m_position = new PointF(r.ReadSingle(), r.ReadSingle());
			m_accelerate = r.ReadSingle();
			m_direction = r.ReadSingle();
			m_lifeTime = r.ReadSingle();
			m_speed = r.ReadSingle();
			m_time = r.ReadSingle();
			m_spin = r.ReadSingle();
			m_directionSpread = r.ReadSingle();
			m_speedSpread = r.ReadSingle();
			m_spinSpread = r.ReadSingle();
			m_createInterval = r.ReadSingle();
		}

		#endregion

		#region IOptimizable 成员

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public ExpressionLib.PropertyDependicy[] PropertyDependices
		{
			get
			{
				return null;
			}
		}

		protected string m_name;
		[Browsable(false)]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		#endregion
	}
}
