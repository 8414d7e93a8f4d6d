/*
 * Imports rectangles from an SVG file into the current document as one undoable step. Read loads
 * the file as XML with a resolver that answers every external entity with an empty stream. It
 * walks only the direct children of top-level svg elements and passes each rect to ReadRectangle.
 * ReadRectangle reads the position, size and style, then adds a filled rectangle element, a border
 * element, both or neither through QuarinoHelper, which collects them in the shared undo list.
 * After all rects are read, the helper is refreshed and the undo handed to the app.
 */
using System.IO;
using System.Globalization;

using System.Drawing;
using System.Xml;
using System.Net;

using IxlaNex;

namespace SvgLib
{
	public class SvgReader
	{
		class Style
		{
			public static Style FromString(string text)
			{
				Style s = new Style();
				// Every declaration is stripped of all spaces and lowercased, so "Fill: RGB(1, 2,
				// 3)" becomes "fill:rgb(1,2,3)" before the prefix tests.
				foreach (string str in text.Split(';'))
				{
					string k = str.Replace(" ", "").Trim().ToLower();
					// Opacity is tested outside the else-if chain below; an unparsable value
					// leaves the default of 1.
					if (k.StartsWith("opacity:"))
					{
						string k2 = k.Substring("opacity:".Length);
						try
						{
							s.Opacity = float.Parse(k2, culture);
						}
						catch {}
					}
					if (k.StartsWith("fill:rgb("))
					{
						// The text between "fill:rgb(" and the last character is taken, so
						// "fill:rgb(10,20,30)" yields "10,20,30". The components are parsed
						// without a try, so a malformed value or fewer than three parts throws out
						// of FromString.
						string rgb = k.Substring("fill:rgb(".Length, k.Length-"fill:rgb(".Length-1);
						string [] rgbs = rgb.Split(',');
						s.FillR = int.Parse(rgbs[0], culture);
						s.FillG = int.Parse(rgbs[1], culture);
						s.FillB = int.Parse(rgbs[2], culture);
						s.FillRGB = true;
					}
					else if (k.StartsWith("stroke:rgb("))
					{
						string rgb = k.Substring("stroke:rgb(".Length, k.Length-"stroke:rgb(".Length-1);
						string [] rgbs = rgb.Split(',');
						s.StrokeR = int.Parse(rgbs[0], culture);
						s.StrokeG = int.Parse(rgbs[1], culture);
						s.StrokeB = int.Parse(rgbs[2], culture);
						s.StrokeRGB = true;
					}
					else if (k.StartsWith("fill:"))
					{
						string colorName = k.Substring("fill:".Length);
						// "none" leaves FillRGB false, so no filled rectangle is created. Values
						// starting with # are read as hex, anything else as a color name.
						if (colorName != "none")
						{
							Color c = colorName.StartsWith("#") ? ColorTranslator.FromHtml(colorName) : Color.FromName(colorName);
							s.FillR = c.R;
							s.FillG = c.G;
							s.FillB = c.B;
							s.FillRGB = true;
						}
					}
					else if (k.StartsWith("stroke:"))
					{
						string colorName = k.Substring("stroke:".Length);
						if (colorName != "none")
						{
							Color c = colorName.StartsWith("#") ? ColorTranslator.FromHtml(colorName) : Color.FromName(colorName);
							s.StrokeR = c.R;
							s.StrokeG = c.G;
							s.StrokeB = c.B;
							s.StrokeRGB = true;
						}
					}
					else if (k.StartsWith("stroke-width:"))
					{
						string width = k.Substring("stroke-width:".Length);
						try
						{
							s.StrokeWidth = float.Parse(width, culture);
						}
						catch {}
					}
					else if (k.StartsWith("fill-opacity:"))
					{
						string width = k.Substring("fill-opacity:".Length);
						try
						{
							s.FillOpacity = float.Parse(width, culture);
						}
						catch {}
					}
					else if (k.StartsWith("stroke-opacity:"))
					{
						string width = k.Substring("stroke-opacity:".Length);
						try
						{
							s.StrokeOpacity = float.Parse(width, culture);
						}
						catch {}
					}
				}
				return s;
			}
			/// <summary>
			/// Defaults are full opacity, black, width 1, and no fill or stroke until a color is
			/// parsed.
			/// </summary>
			public float Opacity = 1;
			public bool FillRGB = false;
			public int FillR = 0;
			public int FillG = 0;
			public int FillB = 0;
			public float FillOpacity = 1;
			public bool StrokeRGB = false;
			public int StrokeR = 0;
			public int StrokeG = 0;
			public int StrokeB = 0;
			public float StrokeOpacity = 1;
			public float StrokeWidth = 1;
		}
		
		public static void Read(string file, IQuarino app)
		{
			StreamReader r = new StreamReader(file, System.Text.Encoding.UTF8);
			string xml = r.ReadToEnd();
			r.Close();
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = new DummyResolver();
			doc.LoadXml(xml);
			UndoSubUndoListAction undo = new UndoSubUndoListAction("Import SVG");
			QuarinoHelper helper = new QuarinoHelper(app, undo);
			QuarinoDocument quarinoDoc = app.QuarinoDocument;
			// Only top-level nodes named exactly "svg" are searched, and only their direct rect
			// children, so rects nested in groups are not imported.
			foreach (XmlNode element in doc.ChildNodes)
			{
				System.Console.WriteLine(element.Name);
				if (element.Name == "svg")
				{
					foreach (XmlNode element2 in element.ChildNodes)
					{
						if (element2.Name == "rect")
						{
							ReadRectangle(element2, quarinoDoc, helper);
						}
					}
				}
			}
			helper.Refresh();
			app.AddUndo(undo);
		}

		static void ReadRectangle(XmlNode element, QuarinoDocument doc, QuarinoHelper helper)
		{
			float x = 0;
			float y = 0;
			float width = 0;
			float height = 0;
			QuarinoBrush brush = null;
			// The default pen is black with width 1; it is only used when the style sets a stroke
			// color.
			Pen outline = new Pen(Color.Black, 1);

			// Each numeric attribute is parsed with the invariant culture; an absent or unparsable
			// value leaves 0.
			if (element.Attributes["x"] != null)
			{
				string str = element.Attributes["x"].Value;
				try
				{
					x = float.Parse(str, culture);
				}
				catch {}

			}
			if (element.Attributes["y"] != null)
			{
				string str = element.Attributes["y"].Value;
				try
				{
					y = float.Parse(str, culture);
				}
				catch {}

			}
			if (element.Attributes["width"] != null)
			{
				string str = element.Attributes["width"].Value;
				try
				{
					width = float.Parse(str, culture);
				}
				catch {}

			}
			if (element.Attributes["height"] != null)
			{
				string str = element.Attributes["height"].Value;
				try
				{
					height = float.Parse(str, culture);
				}
				catch {}

			}
			Style style = new Style();
			if (element.Attributes["style"] != null)
			{
				string str = element.Attributes["style"].Value;
				style = Style.FromString(str);
				if (style.FillRGB)
				{
					// Alpha multiplies overall and fill opacity and clamps to 0..255: opacity 0.5
					// and fill-opacity 0.8 give (int)(0.4*255) = 102.
					int alpha = (int) (style.Opacity * style.FillOpacity * 255);
					alpha = (alpha < 0) ? 0 : (alpha > 255) ? 255 : alpha;
					brush = new QuarinoSolidBrush(Color.FromArgb(alpha, style.FillR, style.FillG, style.FillB));
				}
				if (style.StrokeRGB)
				{
					int alpha = (int) (style.Opacity * style.StrokeOpacity * 255);
					alpha = (alpha < 0) ? 0 : (alpha > 255) ? 255 : alpha;
					outline = new Pen(Color.FromArgb(alpha, style.StrokeR, style.StrokeG, style.StrokeB), 1);
				}
			}
			// A style with both fill and stroke yields two elements with the same geometry, the
			// filled one added first. Without a style attribute FillRGB and StrokeRGB stay false,
			// so the rect adds nothing.
			if (style.FillRGB)
			{
				RectangleElement re = new RectangleElement();
				
				re.Name = doc.Calculator.GenerateNewName("rect");
				re.X = x;
				re.Y = y;
				re.Width = width;
				re.Height = height;
				re.Brush = brush;
				helper.AddVariable(re);
				helper.AddDrawOperation(DrawOrderManager.GetStandardDrawOperation(re), doc.DrawOrderManager, -1);
			}
			if (style.StrokeRGB)
			{
				RectangleBorderElement re = new RectangleBorderElement();
				
				re.Name = doc.Calculator.GenerateNewName("rectBorder");
				re.X = x;
				re.Y = y;
				re.Width = width;
				re.Height = height;
				// The stroke width from the style replaces the pen's width of 1.
				outline.Width = style.StrokeWidth;
				re.Pen = outline;
				helper.AddVariable(re);
				helper.AddDrawOperation(DrawOrderManager.GetStandardDrawOperation(re), doc.DrawOrderManager, -1);
			}
		}

		/// <summary>
		/// Every external resource request gets an empty stream, so DTDs or entities pointing at
		/// files or URLs load no content.
		/// </summary>
		class DummyResolver : XmlResolver
		{
			public override ICredentials Credentials
			{
				set
				{
				}
			}

			public override object GetEntity(System.Uri absoluteUri, string role, System.Type ofObjectToReturn)
			{
				return new MemoryStream();
			}
		}

		/// <summary>
		/// The invariant culture keeps "." as the decimal separator whatever the system locale.
		/// </summary>
		private static CultureInfo culture = CultureInfo.InvariantCulture;
	}
}
