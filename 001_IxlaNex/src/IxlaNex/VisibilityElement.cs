/*
 * Wraps one visibility flag, true by default, and a name as an expression variable; the flag is
 * changed through Visible, which raises PropertyChanged, and is streamed as a single boolean.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Shows or hides the children of its visibility draw operation.
	/// </summary>
	public class VisibilityElement : IStreamSave, IVariable, IOptimizable
	{
		private bool m_visible = true;
		private string m_name;

		public bool Visible
		{
			get { return m_visible; }
			set
			{
				// Raised before the field is assigned, so handlers reading Visible see the old
				// value; setting the same value raises nothing.
				if (m_visible != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Visible"));
				m_visible = value;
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
			VisibilityElement copy = new VisibilityElement();
			copy.m_visible = m_visible;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			VisibilityElement el = (VisibilityElement)variable;
			// Only the flag is taken, through the property so listeners hear of it; this element
			// keeps its own name.
			Visible = el.m_visible;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Visible, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_visible);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_visible = r.ReadBoolean();
		}
	}
}
