/*
 * Stores one boolean flag and a name as a document variable. Only the flag goes through the binary
 * Save and Read, as a single boolean. Setting Absolute raises PropertyChanged only when the value
 * really changes, while Read, Copy and CopyFrom assign the field directly and raise no event.
 */
namespace IxlaNex
{
	public class AbsoluteElement : IStreamSave, ICompability, IVariable, ExpressionLib.IOptimizable
	{
		private bool m_absolute = false;
		private string m_name;

		public AbsoluteElement()
		{
		}

		public bool Absolute
		{
			get { return m_absolute; }
			set
			{
				if (value != m_absolute)
				{
					m_absolute = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Absolute"));
				}
			}
		}

		public void Save(object sender, System.IO.BinaryWriter w)
		{
			// The name is not written, so Read must consume exactly this one boolean to keep later
			// fields in the stream aligned.
			w.Write(m_absolute);
		}

		public void Read(object sender, System.IO.BinaryReader r)
		{
			m_absolute = r.ReadBoolean();
		}

		[System.ComponentModel.Browsable(false)]
		public int Version
		{
			get { return 21; }
		}

		[System.ComponentModel.Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		#region IVariable Members

		public IVariable Copy()
		{
			AbsoluteElement ab = new AbsoluteElement();
			ab.m_absolute = this.m_absolute;
			ab.m_name = this.m_name;
			return ab;
		}

		public void CopyFrom(IVariable variable)
		{
			// The cast throws if the variable is not an AbsoluteElement, and only the flag is
			// taken, so this element keeps its own name.
			AbsoluteElement ab = (AbsoluteElement)variable;
			m_absolute = ab.m_absolute;
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region IOptimizable Members

		[System.ComponentModel.Browsable(false)]
		public ExpressionLib.PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		#endregion
	}
}
