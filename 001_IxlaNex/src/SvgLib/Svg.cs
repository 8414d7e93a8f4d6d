using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
using IxlaNex;

namespace SvgLib
{
	/// <summary>
	/// An SVG drawing of a given size that shapes are added to and that is saved as a file. Colours
	/// go into the style attribute as SvgReader reads them back; a gradient brush gives its first
	/// colour.
	/// </summary>
	public class Svg
	{
		private const string NAMESPACE = "http://www.w3.org/2000/svg";

		private XmlDocument m_document = new XmlDocument();
		private XmlElement m_root;

		public Svg(int width, int height)
		{
			m_root = m_document.CreateElement("svg", NAMESPACE);
			m_root.SetAttribute("width", width.ToString(CultureInfo.InvariantCulture));
			m_root.SetAttribute("height", height.ToString(CultureInfo.InvariantCulture));
			m_document.AppendChild(m_root);
		}

		public void Save(string fileName)
		{
			m_document.Save(fileName);
		}

		public void DrawPolygon(Pen pen, PointF[] points)
		{
			StringBuilder text = new StringBuilder();
			foreach(PointF p in points)
			{
				text.Append(Number(p.X) + "," + Number(p.Y) + " ");
			}
			AddStroked("polygon", pen).SetAttribute("points", text.ToString().Trim());
		}

		public void DrawRectangle(Pen pen, float x, float y, float width, float height)
		{
			SetRectangle(AddStroked("rect", pen), x, y, width, height);
		}

		public void FillRectangle(QuarinoBrush brush, float x, float y, float width, float height)
		{
			SetRectangle(AddFilled("rect", brush), x, y, width, height);
		}

		public void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			SetEllipse(AddStroked("ellipse", pen), x, y, width, height);
		}

		public void FillEllipse(QuarinoBrush brush, float x, float y, float width, float height)
		{
			SetEllipse(AddFilled("ellipse", brush), x, y, width, height);
		}

		private static string Number(float value)
		{
			return value.ToString("0.###", CultureInfo.InvariantCulture);
		}

		private static string Rgb(Color c)
		{
			return "rgb(" + c.R + "," + c.G + "," + c.B + ")";
		}

		/// <summary>
		/// The outline only: "fill" is an attribute, so the style holds only the stroke.
		/// </summary>
		private XmlElement AddStroked(string name, Pen pen)
		{
			XmlElement element = m_document.CreateElement(name, NAMESPACE);
			element.SetAttribute("fill", "none");
			element.SetAttribute("style", "stroke:" + Rgb(pen.Color) + ";stroke-width:" + Number(pen.Width)
				+ ";stroke-opacity:" + Number(pen.Color.A / 255f));
			m_root.AppendChild(element);
			return element;
		}

		private XmlElement AddFilled(string name, QuarinoBrush quarinoBrush)
		{
			Brush brush = quarinoBrush.ToGdiBrush();
			Color color = Color.Black;
			if(brush is SolidBrush)
			{
				color = ((SolidBrush)brush).Color;
			}
			else if(brush is System.Drawing.Drawing2D.LinearGradientBrush)
			{
				color = ((System.Drawing.Drawing2D.LinearGradientBrush)brush).LinearColors[0];
			}
			else if(brush is System.Drawing.Drawing2D.PathGradientBrush)
			{
				color = ((System.Drawing.Drawing2D.PathGradientBrush)brush).CenterColor;
			}
			brush.Dispose();
			XmlElement element = m_document.CreateElement(name, NAMESPACE);
			element.SetAttribute("style", "fill:" + Rgb(color) + ";fill-opacity:" + Number(color.A / 255f));
			m_root.AppendChild(element);
			return element;
		}

		private static void SetRectangle(XmlElement element, float x, float y, float width, float height)
		{
			element.SetAttribute("x", Number(x));
			element.SetAttribute("y", Number(y));
			element.SetAttribute("width", Number(width));
			element.SetAttribute("height", Number(height));
		}

		private static void SetEllipse(XmlElement element, float x, float y, float width, float height)
		{
			element.SetAttribute("cx", Number(x + width / 2));
			element.SetAttribute("cy", Number(y + height / 2));
			element.SetAttribute("rx", Number(width / 2));
			element.SetAttribute("ry", Number(height / 2));
		}
	}
}
