/*
 * Ripples the picture drawn so far. Draw gets the back buffer, and the centre and unit from
 * EffectImaging, then has EffectImaging.Displace move each point along the line from the centre by
 * a sine of its distance. The settings are changed through properties that raise PropertyChanged
 * and are streamed as three floats and a boolean.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;
using System;

namespace IxlaNex
{
	/// <summary>
	/// Screen effect: rings of waves running out from its origin over what is drawn before it;
	/// Waves is the height, WaveLength the distance between rings, Speed how fast they run.
	/// </summary>
	public class WaterEffectElement : I2DDraw, IAbsolute, IStreamSave, IVariable, IOptimizable
	{
		private float m_waves = 5f;
		private float m_waveLength = 30f;
		private float m_speed = 1f;
		private bool m_absolute = false;
		private string m_name;

		public float Waves
		{
			get { return m_waves; }
			set
			{
				if (m_waves != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Waves"));
				m_waves = value;
			}
		}

		public float WaveLength
		{
			get { return m_waveLength; }
			set
			{
				if (m_waveLength != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("WaveLength"));
				m_waveLength = value;
			}
		}

		public float Speed
		{
			get { return m_speed; }
			set
			{
				if (m_speed != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Speed"));
				m_speed = value;
			}
		}

		public bool Absolute
		{
			get { return m_absolute; }
			set
			{
				if (m_absolute != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Absolute"));
				m_absolute = value;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Works on the back buffer, so nothing happens where the graphics has none or draws no
		/// effects.
		/// </summary>
		public void Draw(IGraphics g, IDrawOperation op)
		{
			if (!g.DrawEffects)
				return;
			Bitmap back = g.GetBackBuffer(this);
			if (back == null)
				return;
			float unit;
			PointF center = EffectImaging.Center(g, this, m_absolute, out unit);
			float height = m_waves * unit * g.PenFactor;
			// Held at 1 or more so that d / length below never divides by zero or by a tiny
			// length.
			float length = Math.Max(1, m_waveLength * unit * g.PenFactor);
			// The phase grows with time; a crest keeps d / length - phase fixed, so it runs
			// outward by length times Speed per unit of time.
			float phase = g.Time * m_speed;
			EffectImaging.Displace(back, delegate(float x, float y)
			{
				float dx = x - center.X, dy = y - center.Y;
				float d = (float)Math.Sqrt(dx * dx + dy * dy);
				// The centre point has no direction to push along, and dx / d would divide by
				// zero.
				if (d == 0)
					return new PointF(x, y);
				// With height 5, length 30 and phase 0, a point at d 7.5 gets sin(pi/2) = 1 and
				// moves 5 outward; at d 15 the shift is 0, and at d 22.5 it moves 5 inward.
				float shift = height * (float)Math.Sin(2 * Math.PI * (d / length - phase));
				return new PointF(x + dx / d * shift, y + dy / d * shift);
			});
		}

		public IVariable Copy()
		{
			WaterEffectElement copy = new WaterEffectElement();
			copy.m_waves = m_waves;
			copy.m_waveLength = m_waveLength;
			copy.m_speed = m_speed;
			copy.m_absolute = m_absolute;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			WaterEffectElement el = (WaterEffectElement)variable;
			// Goes through the properties so each changed value raises PropertyChanged; the name
			// stays this element's own.
			Waves = el.m_waves;
			WaveLength = el.m_waveLength;
			Speed = el.m_speed;
			Absolute = el.m_absolute;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Waves, WaveLength, Speed, Absolute, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_waves);
			w.Write(m_waveLength);
			w.Write(m_speed);
			w.Write(m_absolute);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_waves = r.ReadSingle();
			m_waveLength = r.ReadSingle();
			m_speed = r.ReadSingle();
			m_absolute = r.ReadBoolean();
		}
	}
}
