/*
 * A named 2D position that expressions can read and set as Pos or as X and Y, plus a state flag
 * that is copied with it but not saved. X and Y build a new point and store it through Pos, so
 * every position change goes through one setter and raises at most one "Pos" event. Save and Read
 * write and read just the two coordinates, in the same order.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// A named point of a figure; tools move it, expressions read and drive its Pos, and its state
	/// marks it locked or selected while key frames are made.
	/// </summary>
	public class PointElement : IPos, IStreamSave, IVariable, IOptimizable, IEmptyDraw
	{
		/// <summary>
		/// Plain values, not flags: a point holds only one state at a time.
		/// </summary>
		public enum POINT_STATE
		{
			NONE = 0,
			LOCKED = 1,
			SELECTED = 2,
		}

		private PointF m_pos = new PointF(0, 0);
		private POINT_STATE m_pointState = POINT_STATE.NONE;
		private string m_name;

		public PointElement()
		{
		}

		public PointElement(float x, float y)
		{
			m_pos = new PointF(x, y);
		}

		public PointF Pos
		{
			get { return m_pos; }
			set
			{
				// The event fires only when the position really changes and before it is stored,
				// so listeners still see the old Pos.
				if (m_pos != value && PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Pos"));
				m_pos = value;
			}
		}

		public float X
		{
			get { return m_pos.X; }
			// Keeps Y and stores through Pos; setting X to its current value raises nothing.
			set { Pos = new PointF(value, m_pos.Y); }
		}

		public float Y
		{
			get { return m_pos.Y; }
			set { Pos = new PointF(m_pos.X, value); }
		}

		[Browsable(false)]
		public POINT_STATE PointState
		{
			get { return m_pointState; }
			set { m_pointState = value; }
		}

		#region IVariable Members

		[Browsable(false)]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public IVariable Copy()
		{
			PointElement copy = new PointElement(m_pos.X, m_pos.Y);
			copy.m_pointState = m_pointState;
			copy.m_name = m_name;
			return copy;
		}

		public void CopyFrom(IVariable variable)
		{
			PointElement el = (PointElement)variable;
			// Goes through Pos so a change is announced; the state is copied straight into the
			// field and the name is left as it was.
			this.Pos = el.m_pos;
			m_pointState = el.m_pointState;
		}

		#endregion

		#region IOptimizable Members

		public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Pairs Pos with X and Y both ways, since each of X and Y is one part of Pos.
		/// </summary>
		private static PropertyDependicy[] s_propDeps = new PropertyDependicy[] {
			new PropertyDependicy("Pos", "X"),
			new PropertyDependicy("Pos", "Y"),
			new PropertyDependicy("X", "Pos"),
			new PropertyDependicy("Y", "Pos")
		};

		[Browsable(false)]
		public PropertyDependicy[] PropertyDependices
		{
			get { return s_propDeps; }
		}

		#endregion

		#region IStreamSave Members

		public void Save(object sender, BinaryWriter w)
		{
			// Only X then Y are written; the state and the name are not stored.
			w.Write(m_pos.X);
			w.Write(m_pos.Y);
		}

		public void Read(object sender, BinaryReader r)
		{
			// C# evaluates the arguments left to right, so the first float read becomes X,
			// matching Save.
			m_pos = new PointF(r.ReadSingle(), r.ReadSingle());
		}

		#endregion
	}
}
