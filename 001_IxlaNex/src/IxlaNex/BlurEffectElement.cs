/*
 * Blurs the back buffer by replacing each pixel with the average of a square of pixels around it,
 * sampled on a sparse grid. The radius is scaled by a unit from EffectImaging.Center and by the
 * graphics pen factor before use. As an expression variable the element supports copying, change
 * notification, and streaming of Radius then Absolute.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;
using System;

namespace IxlaNex
{
	/// <summary>
	/// Screen effect: blurs what is drawn before it with a box of Radius units each side.
	/// </summary>
	public class BlurEffectElement : I2DDraw, IAbsolute, IStreamSave, IVariable, IOptimizable
	{
		private float m_radius = 5f;
		private bool m_absolute = false;
		private string m_name;

		public float Radius
		{
			get { return m_radius; }
			set
			{
				// The event fires before the field is assigned, so a handler that reads Radius
				// still gets the old value.
				if (m_radius != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Radius"));
				m_radius = value;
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
			// Example: Radius 5, unit 1 and PenFactor 2 give 10 pixels. A scaled radius below 0.5
			// rounds to 0, and the early return skips the blur.
			int radius = (int)Math.Round(m_radius * unit * g.PenFactor);
			if (radius < 1)
				return;
			int w = back.Width, h = back.Height;
			int[] pixels = EffectImaging.GetPixels(back);
			// Averages go into a separate buffer so every pixel reads unblurred source pixels;
			// writing into pixels would feed blurred values into later neighbours.
			int[] result = new int[pixels.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int a = 0, r = 0, gr = 0, b = 0, count = 0;
					// The sample step is a third of the radius, at least 1. With radius 10 the
					// step is 3, so rows y-10, y-7, and so on are read, clipped to the image.
					// Radius 2 gives step 1, which reads every pixel. The window always contains
					// the pixel itself, so count is at least 1 before the division below.
					for (int yy = Math.Max(0, y - radius); yy <= Math.Min(h - 1, y + radius); yy += Math.Max(1, radius / 3))
					{
						for (int xx = Math.Max(0, x - radius); xx <= Math.Min(w - 1, x + radius); xx += Math.Max(1, radius / 3))
						{
							Color c = Color.FromArgb(pixels[yy * w + xx]);
							a += c.A; r += c.R; gr += c.G; b += c.B; count++;
						}
					}
					result[y * w + x] = Color.FromArgb(a / count, r / count, gr / count, b / count).ToArgb();
				}
			}
			EffectImaging.SetPixels(back, result);
		}

		public IVariable Copy()
		{
			BlurEffectElement copy = new BlurEffectElement();
			copy.m_radius = m_radius;
			copy.m_absolute = m_absolute;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// The variable must be a BlurEffectElement, or the cast throws. Going through the
			// properties raises PropertyChanged, and Name is left as it is.
			BlurEffectElement el = (BlurEffectElement)variable;
			Radius = el.m_radius;
			Absolute = el.m_absolute;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Radius, Absolute, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_radius);
			w.Write(m_absolute);
		}

		public void Read(object sender, BinaryReader r)
		{
			// The read order must match the order in Save.
			m_radius = r.ReadSingle();
			m_absolute = r.ReadBoolean();
		}
	}
}
