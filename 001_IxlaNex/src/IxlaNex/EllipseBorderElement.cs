/*
 * An ellipse outline built from the box's rectangle, drawn and hit-tested through ElementDrawing,
 * so a negative pen width keeps a fixed width on screen. Copy clones the pen; CopyFrom goes
 * through the Pen setter so the change is announced.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// Outlined ellipse inside its box, drawn with its pen.
	/// </summary>
	public class EllipseBorderElement : RectangleShape, IBorder
	{
		private Pen m_pen = ElementDrawing.DefaultPen();

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set
			{
				// The change is announced before the new pen is stored.
				OnPropertyChanged("Pen");
				m_pen = value;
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
			// CreatePath builds a new path on each call, so each draw gets its own path.
			ElementDrawing.DrawBorder(g, op, m_pen, CreatePath());
		}

		public override bool TestHit(float x, float y, ref bool exitTest)
		{
			if (!ElementDrawing.HitBorder(CreatePath(), m_pen, x, y))
				return false;
			// Setting exitTest tells the caller to stop looking at further elements.
			exitTest = true;
			return true;
		}

		public override IVariable Copy()
		{
			EllipseBorderElement copy = new EllipseBorderElement();
			CopyBoxTo(copy);
			copy.m_pen = (Pen)m_pen.Clone();
			return copy;
		}

		public override void CopyFrom(IVariable variable)
		{
			EllipseBorderElement el = (EllipseBorderElement)variable;
			CopyBoxFrom(el);
			// Unlike Copy, this shares el's pen object instead of cloning it.
			this.Pen = el.Pen;
		}

		/// <summary>
		/// Pen, then x, y, width and height.
		/// </summary>
		public override void Save(object sender, BinaryWriter w)
		{
			QuarinoDocument.SavePen(w, m_pen);
			SaveBox(w);
		}

		public override void Read(object sender, BinaryReader r)
		{
			// Reads in the order Save writes: the pen first, then the box.
			m_pen = QuarinoDocument.ReadPen(r);
			ReadBox(r);
		}
	}
}
