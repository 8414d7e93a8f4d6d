/*
 * Grays what was drawn before it by rewriting the back buffer pixel by pixel in Draw, with Factor
 * setting the strength. Setters notify only on real changes. Copy carries the name while CopyFrom
 * does not, and Save and Read keep Factor before Absolute.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;
using System;

namespace IxlaNex
{
	/// <summary>
	/// Screen effect: turns what is drawn before it toward gray; Factor 0 keeps the colours, 1
	/// gives full gray.
	/// </summary>
	public class GrayScaleElement : I2DDraw, IAbsolute, IStreamSave, IVariable, IOptimizable
	{
		private float m_factor = 1f;
		private bool m_absolute = false;
		private string m_name;

		public float Factor
		{
			get { return m_factor; }
			set
			{
				if (m_factor != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Factor"));
				m_factor = value;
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
			// The clamp applies only here, so the stored Factor stays as set; for example, 1.5
			// acts as 1 and -0.2 as 0. It also keeps each blended channel within 0 to 255, the
			// range FromArgb accepts.
			float factor = Math.Max(0, Math.Min(1, m_factor));
			int[] pixels = EffectImaging.GetPixels(back);
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = Color.FromArgb(pixels[i]);
				// Luma weights make gray follow perceived brightness; for example, pure red
				// 255,0,0 gives about 76.2.
				float gray = 0.299f * c.R + 0.587f * c.G + 0.114f * c.B;
				// Each channel moves toward gray by factor and is truncated: at 0.5, red 255 gives
				// 255 + (76.2 - 255) * 0.5 = 165.6, stored as 165. Alpha is kept.
				pixels[i] = Color.FromArgb(c.A, (int)(c.R + (gray - c.R) * factor), (int)(c.G + (gray - c.G) * factor), (int)(c.B + (gray - c.B) * factor)).ToArgb();
			}
			EffectImaging.SetPixels(back, pixels);
		}

		public IVariable Copy()
		{
			GrayScaleElement copy = new GrayScaleElement();
			copy.m_factor = m_factor;
			copy.m_absolute = m_absolute;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			GrayScaleElement el = (GrayScaleElement)variable;
			Factor = el.m_factor;
			Absolute = el.m_absolute;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Factor, Absolute, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_factor);
			w.Write(m_absolute);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_factor = r.ReadSingle();
			m_absolute = r.ReadBoolean();
		}
	}
}
