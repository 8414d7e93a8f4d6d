/*
 * Swirls the back buffer around a centre point. The delegate maps each position inside the scaled
 * radius to a rotated one; the rotation is strongest at the centre and falls linearly to zero at
 * the radius. Radius, Angle and Absolute raise PropertyChanged when they change. Copy, CopyFrom,
 * Save and Read carry those three values, and only Copy also carries Name.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;
using System;

namespace IxlaNex
{
	/// <summary>
	/// Screen effect: twists what is drawn before it around its origin; Angle (radians) at the
	/// centre, fading to nothing at Radius.
	/// </summary>
	public class SwirlEffectElement : I2DDraw, IAbsolute, IStreamSave, IVariable, IOptimizable
	{
		private float m_radius = 100f;
		private float m_angle = 1f;
		private bool m_absolute = false;
		private string m_name;

		public float Radius
		{
			get { return m_radius; }
			set
			{
				// The event is raised before the field is assigned, so a handler that reads Radius
				// still sees the old value.
				if (m_radius != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Radius"));
				m_radius = value;
			}
		}

		public float Angle
		{
			get { return m_angle; }
			set
			{
				if (m_angle != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Angle"));
				m_angle = value;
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
			float radius = m_radius * unit;
			if (radius <= 0)
				return;
			EffectImaging.Displace(back, delegate(float x, float y)
			{
				float dx = x - center.X, dy = y - center.Y;
				float d = (float)Math.Sqrt(dx * dx + dy * dy);
				// Points at or beyond the radius are returned unchanged, which also keeps d /
				// radius below 1 in the rotation.
				if (d >= radius)
					return new PointF(x, y);
				// Example: with Angle 1 and radius 100, a point at d = 50 turns by -1 × (1 - 0.5)
				// = -0.5 radians. A point at d = 0 turns by -1, and one at d = 100 does not turn
				// at all.
				double a = -m_angle * (1 - d / radius);
				return new PointF(center.X + (float)(dx * Math.Cos(a) - dy * Math.Sin(a)), center.Y + (float)(dx * Math.Sin(a) + dy * Math.Cos(a)));
			});
		}

		public IVariable Copy()
		{
			SwirlEffectElement copy = new SwirlEffectElement();
			copy.m_radius = m_radius;
			copy.m_angle = m_angle;
			copy.m_absolute = m_absolute;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			SwirlEffectElement el = (SwirlEffectElement)variable;
			// Goes through the properties so that changes raise PropertyChanged; Name is not taken
			// over.
			Radius = el.m_radius;
			Angle = el.m_angle;
			Absolute = el.m_absolute;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Radius, Angle, Absolute, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_radius);
			w.Write(m_angle);
			w.Write(m_absolute);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_radius = r.ReadSingle();
			m_angle = r.ReadSingle();
			m_absolute = r.ReadBoolean();
		}
	}
}
