/*
 * Applies a time-warp image effect around a point on the already rendered back buffer and draws no
 * shapes of its own. Draw picks a transform by Absolute, inverts Factor, and passes the buffer,
 * radius and Pos to ImageProcessing.TimeWarp. It uses the mask overload when the renderer reports
 * clipping. Setters clamp where needed and notify, while Copy, CopyFrom and Read write fields
 * directly.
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
	public class TimeWarpEffectElement : 
		I2DDraw,
		IOptimizable,
		IStreamSave,
		IAbsolute, 
		IPos, 
		IVariable,
		ICompability
	{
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
			// Unlike CopyFrom, this also carries over Name.
			TimeWarpEffectElement l_c = new TimeWarpEffectElement();
			l_c.m_name = m_name;
			l_c.m_factor = m_factor;
			l_c.m_radius = m_radius;
			l_c.m_absolute = m_absolute;
			l_c.m_pos = m_pos;
			return l_c;
		}

		public void CopyFrom(IVariable variable)
		{
			// Throws InvalidCastException for another element type. Fields are assigned directly,
			// so no PropertyChanged is raised and Name keeps its own value.
			TimeWarpEffectElement l_e = (TimeWarpEffectElement)variable;
			m_factor = l_e.m_factor;
			m_radius = l_e.m_radius;
			m_absolute = l_e.m_absolute;
			m_pos = l_e.m_pos;
		}

		#region I2DDraw Members

		public void Draw(IGraphics r, IDrawOperation op)
		{
			// Skipped when the renderer has effects turned off or supplies no back buffer.
			if (!r.DrawEffects)
			{
				return;
			}
			Bitmap back = r.GetBackBuffer(this);
			if (back != null)
			{
				Matrix trans;
				// Absolute selects the renderer's screen transform over the element's own
				// transform for mapping Pos.
				if (m_absolute)
				{
					trans = r.GetScreenTransform(this);
				}
				else
				{
					trans = r.GetTransform(this);
				}
				// Factor is clamped to [-1, 1], so the passed value lies in [0, 2]: Factor 0.25
				// gives 0.75, 0 gives 1, and -1 gives 2.
				float factor = 1.0F - m_factor;
				// When ClipDepth is above zero, the renderer's mask is passed along so the effect
				// is limited by it.
				if (r.ClipDepth > 0)
				{
					Bitmap mask = r.GetMask(this);
					ImageProcessing.TimeWarp(back, mask, factor, m_radius, m_pos, trans);
				}
				else
				{
					ImageProcessing.TimeWarp(back, factor, m_radius, m_pos, trans);
				}
			}
		}

		#endregion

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

		public float Factor
		{
			get
			{
				return m_factor;
			}
			set
			{
				// Out-of-range values are clamped, not rejected, so 1.5 becomes 1. The change
				// check compares the clamped value.
				if (value < -1)
				{
					value = -1;
				}
				else if (value > 1)
				{
					value = 1;
				}
				if (m_factor != value && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Factor"));
				}
				m_factor = value;
			}
		}

		public float Radius
		{
			get
			{
				return m_radius;
			}
			set
			{
				// Radius has no range check, and any float is stored.
				if (m_radius != value && PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Radius"));
				}
				m_radius = value;
			}
		}

		#region IStreamSave Members

		/// <summary>
		/// Field order must match Read: factor, radius, absolute, then Pos as two floats.
		/// </summary>
		public void Save(object sender, System.IO.BinaryWriter w)
		{
			w.Write(m_factor);
			w.Write(m_radius);
			w.Write(m_absolute);
			w.Write(m_pos.X);
			w.Write(m_pos.Y);
		}

		public void Read(object sender, System.IO.BinaryReader r)
		{
			m_factor = r.ReadSingle();
			m_radius = r.ReadSingle();
			m_absolute = r.ReadBoolean();
			m_pos = new PointF(r.ReadSingle(), r.ReadSingle());
		}

		#endregion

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

		#region IPos Members

		[TypeConverter(typeof(PointFConverter))]
		public PointF Pos
		{
			get
			{
				return m_pos;
			}
			set
			{
				// Compares component by component, so setting the same point again raises no
				// event.
				if (m_pos.X != value.X || m_pos.Y != value.Y)
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Pos"));
					}
				}
				m_pos = value;
			}
		}
		#endregion


		private string m_name;
		private float m_factor;
		private float m_radius;
		private bool m_absolute;
		private PointF m_pos;
	}
}
