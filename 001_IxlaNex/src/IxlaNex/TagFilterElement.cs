using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Filters drawing by tag while the children of its draw operation are drawn: only drawing
	/// with the tag Text is shown, or, when Inversed, all but it. Inactive filters change nothing.
	/// </summary>
	public class TagFilterElement : IStreamSave, IVariable, IOptimizable
	{
		private string m_text = "";
		private bool m_active = true;
		private bool m_inversed = false;
		private string m_name;

		public string Text
		{
			get { return m_text; }
			set
			{
				if (m_text != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Text"));
				m_text = value;
			}
		}

		public bool Active
		{
			get { return m_active; }
			set
			{
				if (m_active != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Active"));
				m_active = value;
			}
		}

		public bool Inversed
		{
			get { return m_inversed; }
			set
			{
				if (m_inversed != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Inversed"));
				m_inversed = value;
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
			TagFilterElement copy = new TagFilterElement();
			copy.m_text = m_text;
			copy.m_active = m_active;
			copy.m_inversed = m_inversed;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			TagFilterElement el = (TagFilterElement)variable;
			Text = el.m_text;
			Active = el.m_active;
			Inversed = el.m_inversed;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Text, Active, Inversed, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_text);
			w.Write(m_active);
			w.Write(m_inversed);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_text = r.ReadString();
			m_active = r.ReadBoolean();
			m_inversed = r.ReadBoolean();
		}
	}
}
