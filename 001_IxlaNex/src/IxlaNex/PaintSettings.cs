using System.Collections;
using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// The colour swatches of the paint palette, each with its place on the palette (0..1 of its
	/// width and height), in drawing order.
	/// </summary>
	public class PaintSettings
	{
		/// <summary>
		/// One swatch: its colour and its place on the palette.
		/// </summary>
		public class ColorSetting
		{
			private Color m_color;
			private PointF m_pos;

			public Color Color
			{
				get { return m_color; }
				set { m_color = value; }
			}

			public PointF Pos
			{
				get { return m_pos; }
				set { m_pos = value; }
			}
		}

		private ArrayList m_colorSettings = new ArrayList();

		public void AddColorSetting(ColorSetting setting)
		{
			m_colorSettings.Add(setting);
		}

		public void RemoveColorSetting(ColorSetting setting)
		{
			m_colorSettings.Remove(setting);
		}

		public ColorSetting[] GetColorSettings()
		{
			return (ColorSetting[])m_colorSettings.ToArray(typeof(ColorSetting));
		}
	}
}
