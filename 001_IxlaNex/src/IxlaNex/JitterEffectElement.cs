using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;
using System;

namespace IxlaNex
{
	/// <summary>
	/// Screen effect: shakes what is drawn before it, each pixel taken from up to Amount units
	/// away; the pattern changes with the time.
	/// </summary>
	public class JitterEffectElement : I2DDraw, IAbsolute, IStreamSave, IVariable, IOptimizable
	{
		private float m_amount = 3f;
		private bool m_absolute = false;
		private string m_name;

		public float Amount
		{
			get { return m_amount; }
			set
			{
				if (m_amount != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Amount"));
				m_amount = value;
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
			EffectImaging.Center(g, this, m_absolute, out unit);
			float amount = m_amount * unit * g.PenFactor;
			Random random = new Random((int)(g.Time * 1000));
			EffectImaging.Displace(back, delegate(float x, float y)
			{
				return new PointF(x + (float)(random.NextDouble() * 2 - 1) * amount, y + (float)(random.NextDouble() * 2 - 1) * amount);
			});
		}

		public IVariable Copy()
		{
			JitterEffectElement copy = new JitterEffectElement();
			copy.m_amount = m_amount;
			copy.m_absolute = m_absolute;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			JitterEffectElement el = (JitterEffectElement)variable;
			Amount = el.m_amount;
			Absolute = el.m_absolute;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Amount, Absolute, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_amount);
			w.Write(m_absolute);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_amount = r.ReadSingle();
			m_absolute = r.ReadBoolean();
		}
	}
}
