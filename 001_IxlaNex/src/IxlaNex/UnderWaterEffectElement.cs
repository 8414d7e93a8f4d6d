/*
 * Applies an animated under-water ripple to the rendered back buffer. The ripple is scaled by the
 * renderer's pen factor and driven by its time value. Waves sets the amplitude, WaveLength the
 * spacing and Speed how fast the phase advances, and Absolute picks the screen transform or the
 * element's own transform. Setters clamp Waves and WaveLength to [0, 1] and notify; CopyFrom goes
 * through them, while Copy and Read write fields directly.
 */
#pragma warning disable
using System;
using System.Xml.Serialization;
using ExpressionLib;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using IxlaNex;
using ImageLib;
using System.Drawing;

namespace IxlaNex
{
	public class UnderWaterEffectElement :
		IVariable,
		I2DDraw,
		IOptimizable,
		IStreamSave,
		ICompability,
		IAbsolute
	{
		public UnderWaterEffectElement()
		{
		}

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

		public IVariable Copy()
		{
			UnderWaterEffectElement l_c = new UnderWaterEffectElement();
			l_c.m_name = m_name;
			l_c.m_waves = m_waves;
			l_c.m_speed = m_speed;
			l_c.m_waveLength = m_waveLength;
			l_c.m_absolute = m_absolute;
			return l_c;
		}

		public void CopyFrom(IVariable variable)
		{
			UnderWaterEffectElement l_e = (UnderWaterEffectElement)variable;
			// Goes through the setters, so values are clamped and each change raises
			// PropertyChanged. Name is not copied, and another type throws InvalidCastException.
			Waves = l_e.m_waves;
			Speed = l_e.m_speed;
			WaveLength = l_e.m_waveLength;
			Absolute = l_e.m_absolute;
		}

		#region I2DDraw Members

		public void Draw(IGraphics r, IDrawOperation op)
		{
			// Zero amplitude leaves the image unchanged, so all buffer work is skipped first.
			if (m_waves == 0)
			{
				return;
			}
			if (!r.DrawEffects)
			{
				return;
			}
			Bitmap back = r.GetBackBuffer(this);
			if (back != null)
			{
				// Amplitude in pixels: Waves 0.2 with PenFactor 1 gives 4, and the cast to short
				// drops any fraction.
				short pixel = (short)(m_waves * 20 * r.PenFactor);
				// At PenFactor 1, the wavelength grows linearly from 2 to 500 as WaveLength goes
				// from 0 to 1; the default 0.3 gives 151.4.
				float length = r.PenFactor * 498F * m_waveLength + 2;
				Matrix matrix;
				if (m_absolute)
				{
					// Cloned so the matrix handed to ImageProcessing is a separate object from the
					// one the renderer returned.
					matrix = r.GetScreenTransform(this).Clone();
				}
				else
				{
					matrix = r.GetTransform(this).Clone();
				}
				if (r.ClipDepth > 0)
				{
					Bitmap mask = r.GetMask(this);
					// Both phases advance with Time times Speed, the second at 0.3 of the first's
					// rate, so Speed 0 freezes the ripple.
					ImageProcessing.UnderWater(back, mask, pixel, r.Time * m_speed, 0.3F * r.Time * m_speed, length, matrix);
				}
				else
				{
					ImageProcessing.UnderWater(back, pixel, r.Time * m_speed, 0.3F * r.Time * m_speed, length, matrix);
				}
			}
		}

		#endregion

		public float Waves
		{
			get
			{
				return m_waves;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (value > 1)
				{
					value = 1;
				}
				if (m_waves != value && PropertyChanged != null)
				{
					// This property raises its notification under the name "Waves".
					PropertyChanged(this, new PropertyChangedEventArgs("Waves"));
				}
				m_waves = value;
			}
		}

		#region IOptimizable Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IStreamSave Members

		/// <summary>
		/// Writes waves, speed and wave length in that order, and Read consumes them in the same
		/// order.
		/// </summary>
		public void Save(object sender, System.IO.BinaryWriter w)
		{
			w.Write(m_waves);
			w.Write(m_speed);
			w.Write(m_waveLength);
		}

		public void Read(object sender, System.IO.BinaryReader r)
		{
			m_waves = r.ReadSingle();
			m_speed = r.ReadSingle();
			m_waveLength = r.ReadSingle();
		}

		#endregion

		#region ICompability Members

		[Browsable(false)]
		public int Version
		{
			get
			{
				return 20;
			}
		}

		#endregion

		public float Speed
		{
			get
			{
				return m_speed;
			}
			set
			{
				// Speed has no range check, so negative values are stored as given.
				if (m_speed != value && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Speed"));
				}
				m_speed = value;
			}
		}

		public float WaveLength
		{
			get
			{
				return m_waveLength;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				if (value > 1)
				{
					value = 1;
				}
				if (m_waveLength != value && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("WaveLength"));
				}
				m_waveLength = value;
			}
		}

		#region IAbsolute Members

		public bool Absolute
		{
			get
			{
				return m_absolute;
			}
			set
			{
				if (m_absolute != value && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Absolute"));
				}
				m_absolute = value;
			}
		}

		#endregion

		private string m_name;
		/// <summary>
		/// Defaults give a new element a visible ripple: screen transform, amplitude 0.2,
		/// wavelength 0.3 and speed 1.
		/// </summary>
		private bool m_absolute = true;
		private float m_waves = 0.2F;
		private float m_waveLength = 0.3F;
		private float m_speed = 1F;
	}
}
