/*
 * Wraps one Pen under a name so expressions and key frames can read and change it. Color and Width
 * never change the held pen; each clones it, changes the clone and stores it through Pen, so a pen
 * object already handed out stays as it was. Changes are announced through PropertyChanged, and
 * only the pen itself is written to the stream.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named pen that outlined shapes take through a reference to its Pen; Color and Width
	/// build a new pen.
	/// </summary>
	public class PenElement : IStreamSave, IVariable, IOptimizable
	{
		private Pen m_pen = ElementDrawing.DefaultPen();
		private string m_name;

		[Editor(typeof(PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Pen Pen
		{
			get { return m_pen; }
			set
			{
				// Listeners are told before the new pen is stored, so during the event Pen still
				// returns the old one.
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pen"));
				m_pen = value;
			}
		}

		public Color Color
		{
			get { return m_pen.Color; }
			set
			{
				// Setting Color raises "Color", then the Pen setter raises "Pen", giving two
				// events for one change.
				Pen pen = (Pen)m_pen.Clone();
				pen.Color = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Color"));
				Pen = pen;
			}
		}

		public float Width
		{
			get { return m_pen.Width; }
			set
			{
				Pen pen = (Pen)m_pen.Clone();
				pen.Width = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Width"));
				Pen = pen;
			}
		}

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			PenElement copy = new PenElement();
			// The copy gets its own clone of the pen, so editing one element's pen leaves the
			// other's alone.
			copy.m_pen = (Pen)m_pen.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			// Goes through the Pen setter, so a "Pen" event fires; the name is not copied.
			Pen = (Pen)((PenElement)variable).m_pen.Clone();
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Links Color and Width to Pen in both directions, since each of them is read from or
		/// written to the one pen.
		/// </summary>
		private static PropertyDependicy[] s_propDeps = new PropertyDependicy[] {
			new PropertyDependicy("Color", "Pen"),
			new PropertyDependicy("Width", "Pen"),
			new PropertyDependicy("Pen", "Color"),
			new PropertyDependicy("Pen", "Width")
		};

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return s_propDeps; }
		}

		public void Save(object sender, BinaryWriter w)
		{
			// Only the pen is written; the name is not part of the stream.
			QuarinoDocument.SavePen(w, m_pen);
		}

		public void Read(object sender, BinaryReader r)
		{
			// Sets the field directly, so reading raises no change event.
			m_pen = QuarinoDocument.ReadPen(r);
		}
	}
}
