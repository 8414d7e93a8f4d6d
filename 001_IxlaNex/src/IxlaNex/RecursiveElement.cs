/*
 * Stores one recursive group's settings as a calculator variable: the variable whose drawings are
 * replaced, the depth, and the Region and Climb limits. Setters raise PropertyChanged; Save and
 * Read stream only the two integers.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Draws its group again in place of every drawing of ReplaceVariable, Iterations levels deep;
	/// branches whose origin leaves Region for more than Climb levels in a row are cut off.
	/// </summary>
	public class RecursiveElement : IStreamSave, IVariable, IOptimizable
	{
		private IVariable m_replaceVariable = null;
		private int m_iterations = 5;
		private int m_climb = 0;
		private Region m_region = null;
		private string m_name;

		public IVariable ReplaceVariable
		{
			get { return m_replaceVariable; }
			// Raises PropertyChanged on every set, even an unchanged one, and before storing, so a
			// handler reading ReplaceVariable still sees the old value; Region's setter works the
			// same way.
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ReplaceVariable"));
				m_replaceVariable = value;
			}
		}

		public int Iterations
		{
			get { return m_iterations; }
			set
			{
				// Only a real change raises the event; Climb's setter works alike.
				if (m_iterations != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Iterations"));
				m_iterations = value;
			}
		}

		public int Climb
		{
			get { return m_climb; }
			set
			{
				if (m_climb != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Climb"));
				m_climb = value;
			}
		}

		public Region Region
		{
			get { return m_region; }
			set
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Region"));
				m_region = value;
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
			RecursiveElement copy = new RecursiveElement();
			copy.m_replaceVariable = m_replaceVariable;
			copy.m_iterations = m_iterations;
			copy.m_climb = m_climb;
			// Region is cloned so the copy can change without touching this one's; ReplaceVariable
			// stays shared by reference.
			copy.m_region = m_region == null ? null : m_region.Clone();
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			RecursiveElement el = (RecursiveElement)variable;
			// Goes through the setters so subscribers are told; Name is kept as it is.
			ReplaceVariable = el.m_replaceVariable;
			Iterations = el.m_iterations;
			Climb = el.m_climb;
			Region = el.m_region == null ? null : el.m_region.Clone();
		}

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return null; }
		}

		/// <summary>
		/// Iterations, Climb, in that order.
		/// </summary>
		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_iterations);
			w.Write(m_climb);
		}

		public void Read(object sender, BinaryReader r)
		{
			// Same order as Save; fields are set directly, so no event fires.
			m_iterations = r.ReadInt32();
			m_climb = r.ReadInt32();
		}
	}
}
