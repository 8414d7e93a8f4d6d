/*
 * Draws a text string as outlines only. The glyphs of Text in Font are laid out inside Rectangle
 * using the horizontal and vertical alignment, and the resulting path is stroked with Pen but
 * never filled. GetGraphicsPath builds that path and Draw strokes it, while TestHit rebuilds the
 * same layout to test a point against the filled glyph area. Setters raise PropertyChanged so
 * listeners see edits, whereas Read and Copy write fields directly and raise nothing. Save and
 * Read must keep one field order: pen, font, rectangle, text, alignment, vertical alignment.
 */
#pragma warning disable

using System;
using ExpressionLib;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxlaNex;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;



namespace IxlaNex
{
	public class TextBorderElement : IOptimizable, I2DDraw, IRectangle, IStreamSave, IElementTestHit, ICompability, IVariable, IBorder
	{
		private string m_text;
		// A new element is saved and drawn before any pen or font is chosen: it starts with the
		// default border pen and a plain font.
		private Pen m_pen = ElementDrawing.DefaultPen();
		private Font m_font = new Font("Verdana", 14);
		private RectangleF m_rectangle;
		private StringAlignment m_alignment;
		private StringAlignment m_verticalAlignment;
		private string m_name;

		[Editor(typeof(TextEditor), typeof(UITypeEditor))]
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				if (value != m_text)
				{
					m_text = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Text"));
					}
				}
			}
		}

		[Editor("IxlaNex.PenEditor", typeof(UITypeEditor))]
		public Pen Pen
		{
			get
			{
				return m_pen;
			}
			set
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Pen"));
				}
				m_pen = value;
				m_pen.StartCap = LineCap.Flat;
				m_pen.EndCap = LineCap.Flat;
				m_pen.LineJoin = LineJoin.Round;
			}
		}

		public Font Font
		{
			get
			{
				return m_font;
			}
			set
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Font"));
				}
				m_font = value;
			}
		}

		[TypeConverter(typeof(RectangleFConverter))]
		public RectangleF Rectangle
		{
			get
			{
				return m_rectangle;
			}
			set
			{
				// Normalises a rectangle dragged in the negative direction so width and height are
				// never negative: X=10, Width=-4 becomes X=6, Width=4, which covers the same area.
				if (value.Width < 0)
				{
					value.X += value.Width;
					value.Width = -value.Width;
				}
				if (value.Height < 0)
				{
					value.Y += value.Height;
					value.Height = -value.Height;
				}
				// The change test runs after normalising, so both the flipped and unflipped forms
				// of an area that is already stored raise no event.
				if (value.X != m_rectangle.X ||
					value.Y != m_rectangle.Y ||
					value.Width != m_rectangle.Width ||
					value.Height != m_rectangle.Height)
				{
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Rectangle"));
					}
				}
				m_rectangle = value;
			}
		}

		public StringAlignment Alignment
		{
			get
			{
				return m_alignment;
			}
			set
			{
				if ((value != m_alignment) && (PropertyChanged != null))
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Alignment"));
				}
				m_alignment = value;
			}
		}

		public StringAlignment VerticalAlignment
		{
			get
			{
				return m_verticalAlignment;
			}
			set
			{
				if ((value != m_verticalAlignment) && (PropertyChanged != null))
				{
					PropertyChanged(this, new PropertyChangedEventArgs("VerticalAlignment"));
				}
				m_verticalAlignment = value;
			}
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get
			{
				return null;
			}
		}

		public GraphicsPath GetGraphicsPath()
		{
			StringFormat sf = new StringFormat();
			sf.Alignment = m_alignment;
			sf.LineAlignment = m_verticalAlignment;
			GraphicsPath p = new GraphicsPath(FillMode.Winding);
			string text = m_text;
			// Null or empty text yields an empty path rather than a call to AddString.
			if (text == null || text.Length == 0)
			{
				return p;
			}
			Font font = m_font;
			RectangleF r = m_rectangle;
			// The layout box is the normalised rectangle, so the two alignments position the
			// glyphs inside it.
			p.AddString(m_text, font.FontFamily, (int)font.Style, font.Size, r, sf);
			return p;
		}

		public void Draw(IGraphics g, IDrawOperation op)
		{
			string text = m_text;
			if (text == null || text.Length == 0)
			{
				return;
			}
			GraphicsPath p = GetGraphicsPath();

			// A negative width marks a pen whose stroke is sized by the renderer rather than by
			// the element. The clone gets -Width times PenFactor, so -2 with PenFactor 1.5 gives
			// 3, and the stored pen is left unchanged.
			if (m_pen.Width < 0)
			{
				// Fixed size pen!
				Pen fixedPen = (Pen)m_pen.Clone();
				fixedPen.Width = -fixedPen.Width * g.PenFactor;
				Matrix m = g.GetTransform(this);
				// With uniform scaling, the width is multiplied by that scale and the path is
				// drawn under the existing transform.
				if (Utils.IsProportional(m))
				{
					fixedPen.Width *= Utils.ProportionalScale(m);
					g.DrawPath(op, fixedPen, p);
				}
				else
				{
					// For non-uniform scaling, the transform is set to identity and applied to the
					// path points instead, so the stroke is not stretched. The original transform
					// is put back afterwards for whatever draws next.
					g.SetTransform(this, new Matrix());
					p.Transform(m);
					g.DrawPath(op, fixedPen, p);
					g.SetTransform(this, m);
				}
			}
			else
			{
				g.DrawPath(op, m_pen, p);
			}
		}

		/// <summary>
		/// Pen and Font are reference types, so the copy shares the same Pen and Font objects with
		/// this element. The rectangle and alignments are value copies.
		/// </summary>
		public IVariable Copy()
		{
			TextBorderElement b = new TextBorderElement();
			b.m_pen = m_pen;
			b.m_font = m_font;
			b.m_rectangle = m_rectangle;
			b.m_text = m_text;
			b.m_alignment = m_alignment;
			b.m_verticalAlignment = m_verticalAlignment;
			b.m_name = m_name;
			return b;
		}

		public void CopyFrom(IVariable variable)
		{
			// Throws InvalidCastException for any other IVariable type. Goes through the setters,
			// so changes raise PropertyChanged and the pen's caps and join are reset. Name is not
			// copied.
			TextBorderElement loc_e = (TextBorderElement)variable;
			Pen = loc_e.m_pen;
			Font = loc_e.m_font;
			Rectangle = loc_e.m_rectangle;
			Text = loc_e.m_text;
			Alignment = loc_e.m_alignment;
			VerticalAlignment = loc_e.m_verticalAlignment;
		}

		public void Read(object sender, BinaryReader r)
		{
			m_pen = QuarinoDocument.ReadPen(r);
			m_font = QuarinoDocument.ReadFont(r);
			m_rectangle = QuarinoDocument.ReadRectangleF(r);
			m_text = r.ReadString();
			// Save writes null text as an empty string, so an empty string read back becomes null
			// again.
			if (m_text == "")
			{
				m_text = null;
			}
			m_alignment = (StringAlignment)r.ReadInt32();
			m_verticalAlignment = (StringAlignment)r.ReadInt32();
		}

		public void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePen(w, m_pen);
			QuarinoDocument.SaveFont(w, m_font);
			QuarinoDocument.SaveRectangleF(w, m_rectangle);
			if (m_text == null)
			{
				w.Write("");
			}
			else
			{
				w.Write(m_text);
			}
			w.Write((int)m_alignment);
			w.Write((int)m_verticalAlignment);
		}

		public bool TestHit(float x, float y, ref bool exitTest)
		{
			if (m_text != null)
			{
				// Rebuilds the same path as GetGraphicsPath. The Region fills the glyphs with
				// winding fill, so a point inside a letter hits but a point in the gaps between
				// letters does not. exitTest is never set.
				GraphicsPath p = new GraphicsPath(FillMode.Winding);
				StringFormat sf = new StringFormat();
				sf.Alignment = m_alignment;
				sf.LineAlignment = m_verticalAlignment;
				p.AddString(m_text, m_font.FontFamily, (int)m_font.Style, m_font.Size, m_rectangle, sf);
				Region r = new Region(p);
				if (r.IsVisible(x, y))
				{
					return true;
				}
			}
			return false;
		}
		#region ICompability Members

		[Browsable(false)]
		public int Version
		{
			get
			{
				return 22;
			}
		}

		#endregion

		#region IVariable Members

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



		#endregion
	}


}
