using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Names a tag that is set on the graphics while the children of its draw operation are
	/// drawn, so tag filters elsewhere can show or hide them.
	/// </summary>
	public class TagElement : IStreamSave, IVariable, IOptimizable
	{
		private string m_text = "";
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

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			TagElement copy = new TagElement();
			copy.m_text = m_text;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			TagElement el = (TagElement)variable;
			Text = el.m_text;
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Text, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_text);
		}

		public void Read(object sender, BinaryReader r)
		{
			m_text = r.ReadString();
		}
	}
}
