/*
 * Describes a filled ellipse inside its rectangle. Draw fills it with the brush, while CreatePath
 * and TestHit build the same ellipse from Rectangle, so the hit area matches what is filled. Save
 * and Read store the brush and then the box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Filled ellipse inside its box, filled with its brush.
	/// </summary>
	public class EllipseElement : RectangleShape, IFillShape
	{
		/// <summary>
		/// Opaque sky blue by default; FromArgb with 255 forces full alpha on the named colour.
		/// </summary>
		private QuarinoBrush m_brush = new QuarinoSolidBrush(Color.FromArgb(255, Color.SkyBlue));

		[Editor(typeof(BrushEditor), typeof(UITypeEditor))]
		public QuarinoBrush Brush
		{
			get { return m_brush; }
			set
			{
				OnPropertyChanged("Brush");
				m_brush = value;
			}
		}

		public override GraphicsPath CreatePath()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse(Rectangle);
			return path;
		}

		public override void Draw(IGraphics g, IDrawOperation op)
		{
			RectangleF rect = Rectangle;
			g.FillEllipse(op, m_brush, rect.X, rect.Y, rect.Width, rect.Height);
		}

		public override bool TestHit(float x, float y, ref bool exitTest)
		{
			return CreatePath().IsVisible(x, y);
		}

		public override IVariable Copy()
		{
			EllipseElement copy = new EllipseElement();
			CopyBoxTo(copy);
			// Copy gives the new element a clone of the brush; CopyFrom instead assigns through
			// Brush, which raises the change notice.
			copy.m_brush = m_brush.Clone();
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			EllipseElement el = (EllipseElement)variable;
			CopyBoxFrom(el);
			this.Brush = el.Brush;
		}

		/// <summary>
		/// Brush, then x, y, width and height.
		/// </summary>
		public override void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SaveBrush(w, m_brush);
			SaveBox(w);
		}

		public override void Read(object sender, BinaryReader r)
		{
			// Reads in the same order Save writes: brush before box.
			m_brush = QuarinoDocument.ReadBrush(r);
			ReadBox(r);
		}
	}
}
