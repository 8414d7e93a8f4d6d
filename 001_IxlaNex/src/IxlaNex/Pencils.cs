/*
 * Builds two small vector figures once and reuses them for every draw and hit test: a single
 * pencil that is recolored and relabeled for each shade, and a six-sector color wheel whose
 * expression turns a selection point into a sector number. DrawPencils lays the pencils out 20
 * units apart from PencilsOffset and raises the one matching the selected color by 30. SelectColor
 * and ColorAt reverse that layout by moving the test point back 20 units per pencil and
 * hit-testing the same figure. SelectColors places the selection point relative to ColorWheelPos,
 * recomputes the wheel and maps the sector number to one of seven shade arrays. Colors that
 * SelectColor picks go into LastUsedColors, which DrawPencil reads to choose the pencil's end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	/// <summary>
	/// The color tool's palette: a color wheel whose six sectors choose a family of shades, and a
	/// row of pencils, one a shade. Both are figures built here with the figure classes: the
	/// pencil's tip and body take the "tipBrush" color, "descriptionText" names it and
	/// "korkSwitch" marks a last used color; the wheel's "colorValue" follows "selectionPoint".
	/// </summary>
	public class Pencils
	{
		private string m_startupPath;
		private QuarinoDocument m_pencil;
		/// <summary>
		/// Bottom-left corner of the first pencil in the coordinates that DrawPencils draws in;
		/// SelectColor and ColorAt subtract it from the click point.
		/// </summary>
		private PointF m_pencilsOffset;

		private QuarinoDocument m_colorWheel;
		/// <summary>
		/// Centre of the wheel, whose sectors reach 40 units out from it.
		/// </summary>
		private PointF m_colorWheelPos;

		private LastUsedColors m_lastUsedColors;

		public Pencils()
		{
			m_lastUsedColors = new LastUsedColors();
			// Each family runs from light to dark; the gray family has seven shades and the others
			// have nine.
			m_grayColors = new Color[] { Color.White, Color.LightGray, Color.Silver, Color.DarkGray, Color.Gray, Color.DimGray, Color.Black };
			m_redColors = new Color[] { Color.MistyRose, Color.Pink, Color.LightCoral, Color.Salmon, Color.Red, Color.Crimson, Color.Firebrick, Color.DarkRed, Color.Maroon };
			m_yellowColors = new Color[] { Color.LightYellow, Color.LemonChiffon, Color.Khaki, Color.Yellow, Color.Gold, Color.Orange, Color.DarkOrange, Color.Goldenrod, Color.DarkGoldenrod };
			m_greenColors = new Color[] { Color.Honeydew, Color.PaleGreen, Color.LightGreen, Color.Lime, Color.LimeGreen, Color.YellowGreen, Color.ForestGreen, Color.Green, Color.DarkGreen };
			m_cyanColors = new Color[] { Color.LightCyan, Color.PaleTurquoise, Color.Aquamarine, Color.Cyan, Color.Turquoise, Color.DarkTurquoise, Color.LightSeaGreen, Color.DarkCyan, Color.Teal };
			m_blueColors = new Color[] { Color.AliceBlue, Color.LightBlue, Color.SkyBlue, Color.CornflowerBlue, Color.DodgerBlue, Color.RoyalBlue, Color.Blue, Color.MediumBlue, Color.Navy };
			m_purpleColors = new Color[] { Color.Lavender, Color.Thistle, Color.Plum, Color.Violet, Color.Orchid, Color.Magenta, Color.MediumPurple, Color.DarkViolet, Color.Purple };

			// A pencil stands 20 wide on the bottom edge (y 0), its tip pointing up.
			m_pencil = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			BrushElement tipBrush = Add(m_pencil, null, "tipBrush", new BrushElement());
			PolygonElement tip = Add(m_pencil, m_pencil.DrawOrderManager, "tip", new PolygonElement());
			tip.Points = new PointCollection(new PointF[] { new PointF(1, -80), new PointF(19, -80), new PointF(10, -100) });
			RectangleElement body = Add(m_pencil, m_pencil.DrawOrderManager, "body", new RectangleElement());
			body.Rectangle = new RectangleF(1, -80, 18, 80);
			// DrawPencil only sets tipBrush; these references carry its Brush onto tip and body
			// when ReferenceManager.ComputeAll runs.
			m_pencil.ReferenceManager.AddReference(new Reference(tip, "Brush", tipBrush, "Brush"));
			m_pencil.ReferenceManager.AddReference(new Reference(body, "Brush", tipBrush, "Brush"));
			// The end of a last used pencil turns dark.
			SwitchDrawOperation kork = (SwitchDrawOperation)DrawOrderManager.GetStandardDrawOperation(Add(m_pencil, null, "korkSwitch", new SwitchElement()));
			m_pencil.DrawOrderManager.AddChild(kork);
			foreach(Color color in new Color[] { Color.BurlyWood, Color.SaddleBrown })
			{
				// Index 0 of the switch is the light end and index 1 the dark one, matching the
				// ShowIndex values DrawPencil sets; the band covers the body from 16 to 24 units
				// above its bottom.
				RectangleElement end = Add(m_pencil, kork, "kork" + kork.Count, new RectangleElement());
				end.Rectangle = new RectangleF(1, -24, 18, 8);
				end.Brush = new QuarinoSolidBrush(color);
			}
			TextElement descriptionText = Add(m_pencil, m_pencil.DrawOrderManager, "descriptionText", new TextElement());
			descriptionText.Rectangle = new RectangleF(1, -78, 18, 52);
			descriptionText.Font = new Font("Arial", 4);
			descriptionText.Brush = new QuarinoSolidBrush(Color.Black);
			descriptionText.Text = "";

			// The wheel is centred on its position: six sectors of 40 around a gray middle of 12.
			m_colorWheel = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			Color[] sectors = new Color[] { Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta };
			for(int i = 0; i < sectors.Length; i++)
			{
				// Eleven points trace the rim from 60 times i degrees to 60 times (i + 1) degrees
				// in 6-degree steps, and points[11] keeps its default (0, 0), so the polygon
				// closes at the centre as a wedge. For i = 1 the rim runs from 60 to 120 degrees.
				PointF[] points = new PointF[12];
				for(int j = 0; j < 11; j++)
				{
					double angle = (i + j / 10.0) * Math.PI / 3;
					points[j] = new PointF((float)(40 * Math.Cos(angle)), (float)(40 * Math.Sin(angle)));
				}
				PolygonElement sector = Add(m_colorWheel, m_colorWheel.DrawOrderManager, "sector" + i, new PolygonElement());
				sector.Points = new PointCollection(points);
				sector.Brush = new QuarinoSolidBrush(sectors[i]);
			}
			EllipseElement middle = Add(m_colorWheel, m_colorWheel.DrawOrderManager, "middle", new EllipseElement());
			middle.Rectangle = new RectangleF(-12, -12, 24, 24);
			middle.Brush = new QuarinoSolidBrush(Color.Gray);
			// These two get no parent, so neither is drawn; they only feed and hold the expression
			// below.
			Add(m_colorWheel, null, "selectionPoint", new PointElement(0, 0));
			Add(m_colorWheel, null, "colorValue", new NumberElement());
			// 0 in the middle, else 1 to 6 for the sector the point lies in, as drawn above.
			m_colorWheel.Calculator.AddExpression("colorValue.Value", "Min(1;Floor(Length(selectionPoint.Pos)/12))*(1+Floor(Mod(Angle(selectionPoint.Pos)+2*PI();2*PI())*3/PI()))");
			m_colorWheel.RunExpressions = true;
		}

		/// <summary>
		/// Names element, adds it to doc and, unless parent is null, draws it in parent.
		/// </summary>
		private static T Add<T>(QuarinoDocument doc, DrawOperationCollection parent, string name, T element) where T : IVariable
		{
			element.Name = name;
			doc.Calculator.AddNew(element);
			if(parent != null)
			{
				parent.AddChild(DrawOrderManager.GetStandardDrawOperation(element));
			}
			return element;
		}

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
				// Kept in wheel-local coordinates, as SelectColors stores it; ColorTool.CopyFrom
				// carries it from one tool to another.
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
		/// Draws at the current origin of r, which becomes the pencil's bottom-left corner, with
		/// the tip 100 units above it.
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
				el3.ShowIndex = 1;
			}
			else
			{
				el3.ShowIndex = 0;
			}

			// Has to come after the color change, because the references copy tipBrush onto tip
			// and body only here; without it the pencil keeps the previous color.
			m_pencil.ReferenceManager.ComputeAll();

			m_pencil.Draw(r, false);
		}

		/// <summary>
		/// Splits a color name at its capitals: "LightGray" becomes " Light Gray", and Trim then
		/// removes the leading space.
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
			// The transform is saved here and put back at the end, because each pencil moves it
			// further to the right.
			Matrix old = (Matrix)r.GetTransform(this).Clone();
			float offset = 20.0f;

			r.TranslateTransform(this, m_pencilsOffset.X, m_pencilsOffset.Y);

			{
				foreach(Color col in colors)
				{
					// Only red, green and blue are compared, so alpha does not decide which pencil
					// is raised 30 units.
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
					// After this step, pencil i is drawn 20 times i units to the right of
					// PencilsOffset.
					r.TranslateTransform(this, offset, 0);
				}
			}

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

			// Moving the point left by 20 units per pencil puts it in pencil i's own frame, so the
			// one figure is hit-tested once per color. Example: 47 units right of the offset, the
			// point sits at 7 for i = 2, which is inside the 1 to 19 width, so colors[2] is
			// chosen.
			for(int i = 0; i < colors.Length; i++)
			{
				if(m_pencil.TestHit(x, y) != null)
				{
					color = colors[i];
				}
				x -= offset;
			}

			// Transparent means no pencil was hit; only actual hits are added to the last used
			// colors.
			if(!Color.Transparent.Equals(color))
			{
				m_lastUsedColors.AddColor(color);
			}

			return color;
		}

		/// <summary>
		/// Runs the same hit test as SelectColor but does not record the color, so it suits
		/// hovering.
		/// </summary>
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
			// The point is stored relative to the wheel centre, and Compute evaluates the
			// colorValue expression from it.
			PointElement el =(PointElement)m_colorWheel.Calculator["selectionPoint"];
			el.Pos = new PointF(x - m_colorWheelPos.X, y - m_colorWheelPos.Y);
			m_colorWheel.Compute();
			NumberElement el2 =(NumberElement)m_colorWheel.Calculator["colorValue"];
			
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
				// A value of 0 for the gray middle, or any value outside 1 to 6, returns the gray
				// shades.
				default:
					return m_grayColors;
			}
		}

		public bool IsOnColorWheel(float x, float y)
		{
			// Hit-tests the drawn sectors and middle in wheel-local coordinates.
			return m_colorWheel.TestHit(x - m_colorWheelPos.X, y - m_colorWheelPos.Y) != null;
		}
	}
}
