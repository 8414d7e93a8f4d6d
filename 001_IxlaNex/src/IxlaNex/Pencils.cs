using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class Pencils
	{
		private string m_startupPath;
		private QuarinoDocument m_pencil;
		private PointF m_pencilsOffset;

		private QuarinoDocument m_colorWheel;
		private PointF m_colorWheelPos;

		private LastUsedColors m_lastUsedColors;

		public LastUsedColors LastUsedColors
		{
			get
			{
				return m_lastUsedColors;
			}
		}

		public PointF ColorWheelPos
		{
			get
			{
				return m_colorWheelPos;
			}
			set
			{
				m_colorWheelPos = value;
			}
		}

		public PointF SelectedWheelColorPos
		{
			get
			{
				PointElement el =(PointElement)m_colorWheel.Calculator["selectionPoint"];
				return el.Pos;
			}
			set
			{
				PointElement el =(PointElement)m_colorWheel.Calculator["selectionPoint"];
				el.Pos = value;
			}
		}

		private Color [] m_grayColors;
		private Color [] m_redColors;
		private Color [] m_yellowColors;
		private Color [] m_greenColors;
		private Color [] m_cyanColors;
		private Color [] m_blueColors;
		private Color [] m_purpleColors;

		public Color[] GrayColors
		{
			get
			{
				return m_grayColors;
			}
		}

		public Color [] RedColors
		{
			get
			{
				return m_redColors;
			}
		}

		public Color [] YellowColors
		{
			get
			{
				return m_yellowColors;
			}
		}

		public Color [] GreenColors
		{
			get
			{
				return m_greenColors;
			}
		}

		public Color [] CyanColors
		{
			get
			{
				return m_cyanColors;
			}
		}

		public Color [] BlueColors
		{
			get
			{
				return m_blueColors;
			}
		}

		public Color [] PurpleColors
		{
			get
			{
				return m_purpleColors;
			}
		}

		public PointF PencilsOffset
		{
			get
			{
				return m_pencilsOffset;
			}
			set
			{
				m_pencilsOffset = value;
			}
		}

		/// <summary>
		/// Only one pencil document is used; each call sets its tip color, label and switch, then
		/// draws, so the last call's state stays.
		/// </summary>
		public void DrawPencil(IGraphics r, Color color)
		{
			BrushElement el =(BrushElement)m_pencil.Calculator.Variable("tipBrush");
			el.Color = color;

			TextElement el2 =(TextElement)m_pencil.Calculator.Variable("descriptionText");
			el2.Text = ToWords(color.Name);

			SwitchElement el3 =(SwitchElement)m_pencil.Calculator.Variable("korkSwitch");

			if(m_lastUsedColors.IsLastUsed(color))
			{
				// Switch index 1 marks a last used color.
				el3.ShowIndex = 1;
			}
			else
			{
				el3.ShowIndex = 0;
			}

			m_pencil.ReferenceManager.ComputeAll();

			m_pencil.Draw(r, false);
		}

		/// <summary>
		/// Splits a color name before each capital letter: "LightBlue" gives "Light Blue".
		/// </summary>
		public string ToWords(string text)
		{
			string temp = "";
			for(int i = 0; i < text.Length; i++)
			{
				char [] ch = text.ToCharArray();
				if(Char.IsUpper(ch[i]))
				{
					temp += " ";
				}
				temp += ch[i];
			}
			return temp.Trim();
		}

		public void DrawPencils(IGraphics r, Color [] colors, Color selectedColor)
		{
			r.HighQuality = false;
			Matrix old = (Matrix)r.GetTransform(this).Clone();
			float offset = 20.0f;

			r.TranslateTransform(this, m_pencilsOffset.X, m_pencilsOffset.Y);

			{
				foreach(Color col in colors)
				{
					// Alpha is ignored here, so a selected color with any alpha still raises its
					// pencil by 30.
					if(col.R == selectedColor.R && col.G == selectedColor.G && col.B == selectedColor.B)
					{
						r.TranslateTransform(this, 0, -30);
						DrawPencil(r, col);
						r.TranslateTransform(this, 0, 30);
					}
					else
					{
						DrawPencil(r, col);
					}
					// Pencils are 20 units apart; SelectColor and ColorAt walk the same step and
					// must keep it.
					r.TranslateTransform(this, offset, 0);
				}
			}

			// Restores the transform saved on entry, undoing every translate above.
			r.SetTransform(this, old);
		}

		public Color SelectColor(PointF selectPos, Color [] colors)
		{
			if(colors == null)
			{
				return Color.Transparent;
			}

			float offset = 20.0f;

			Color color = Color.Transparent;

			float x = selectPos.X - m_pencilsOffset.X;
			float y = selectPos.Y - m_pencilsOffset.Y;

			// Shifts the hit point back one pencil per index; where pencils overlap, the last hit
			// wins.
			for(int i = 0; i < colors.Length; i++)
			{
				if(m_pencil.TestHit(x, y) != null)
				{
					color = colors[i];
				}
				x -= offset;
			}

			if(!Color.Transparent.Equals(color))
			{
				m_lastUsedColors.AddColor(color);
			}

			return color;
		}

		public Color ColorAt(PointF selectPos, Color [] colors)
		{
			if(colors == null)
			{
				return Color.Transparent;
			}

			float offset = 20.0f;

			Color color = Color.Transparent;

			float x = selectPos.X - m_pencilsOffset.X;
			float y = selectPos.Y - m_pencilsOffset.Y;
			

			for(int i = 0; i < colors.Length; i++)
			{
				if(m_pencil.TestHit(x, y) != null)
				{
					color = colors[i];
				}
				x -= offset;
			}

			return color;

		}

		public void DrawColorWheel(IGraphics r)
		{
			r.TranslateTransform(this, m_colorWheelPos.X, m_colorWheelPos.Y);
			m_colorWheel.Draw(r, false);
			r.TranslateTransform(this, -m_colorWheelPos.X, -m_colorWheelPos.Y);
		}

		public Color [] SelectColors(float x, float y)
		{
			PointElement el =(PointElement)m_colorWheel.Calculator["selectionPoint"];
			el.Pos = new PointF(x - m_colorWheelPos.X, y - m_colorWheelPos.Y);
			m_colorWheel.Compute();
			NumberElement el2 =(NumberElement)m_colorWheel.Calculator["colorValue"];
			
			// colorValue comes from the wheel document after Compute; 1 to 6 choose a hue family
			// and any other value gives gray.
			switch((int)el2.Value)
			{
				case 1:
					return m_redColors;
				case 2:
					return m_yellowColors;
				case 3:
					return m_greenColors;
				case 4:
					return m_cyanColors;
				case 5:
					return m_blueColors;
				case 6:
					return m_purpleColors;
				default:
					return m_grayColors;
			}
		}

		public bool IsOnColorWheel(float x, float y)
		{
			return m_colorWheel.TestHit(x - m_colorWheelPos.X, y - m_colorWheelPos.Y) != null;
		}
	}
}
