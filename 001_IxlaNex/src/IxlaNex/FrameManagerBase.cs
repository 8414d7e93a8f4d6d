using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// What the frame managers share: the key frames of one path, a temporary key that holds the
	/// value being edited at a frame without a key, and the value at any frame, taken from the key
	/// on that frame or interpolated between the keys around it.
	/// </summary>
	public abstract class FrameManagerBase : IFrameManager
	{
		private KeyFrameCollection m_keyFrames = new KeyFrameCollection();
		private string m_pathKey;
		private bool m_loopKeyFramesForever = false;
		private IVariable m_tempVariable = null;
		private int m_tempTime;

		protected FrameManagerBase(string pathKey)
		{
			m_pathKey = pathKey;
		}

		public abstract STICKMAN_TOOL_TYPE ToolType { get; }

		/// <summary>
		/// The value before any key exists.
		/// </summary>
		protected abstract IVariable DefaultValue();

		/// <summary>
		/// A new value between two keys; amount runs from 0 (from) to 1 (to).
		/// </summary>
		protected abstract IVariable Interpolate(IVariable from, IVariable to, float amount);

		/// <summary>
		/// An empty manager of the same kind and path, for Copy.
		/// </summary>
		protected abstract FrameManagerBase CreateEmpty();

		public virtual int DefaultKeySpace
		{
			get { return 5; }
		}

		protected virtual Color KeyColor
		{
			get { return Color.SteelBlue; }
		}

		public KeyFrameCollection KeyFrames
		{
			get { return m_keyFrames; }
		}

		public string PathKey
		{
			get { return m_pathKey; }
			set { m_pathKey = value; }
		}

		/// <summary>
		/// After the last key the keys play again from the first one.
		/// </summary>
		public bool LoopKeyFramesForever
		{
			get { return m_loopKeyFramesForever; }
			set { m_loopKeyFramesForever = value; }
		}

		/// <summary>
		/// On a frame without a key the value there is held, so a tool can edit it before it is
		/// keyed. On a key frame the tool edits the key's own value.
		/// </summary>
		public void StartTempKey(int time)
		{
			EndTempKey();
			if (m_keyFrames.KeyFrameAt(time) != null)
				return;
			m_tempVariable = VariableAt(time);
			m_tempTime = time;
		}

		public void EndTempKey()
		{
			m_tempVariable = null;
		}

		/// <summary>
		/// Keys the value at the frame, the temporary one included. An existing key stays.
		/// </summary>
		public void AddKey(int time)
		{
			if (m_keyFrames.KeyFrameAt(time) != null)
				return;
			IVariable value = VariableAt(time);
			// The temporary value becomes the key's own, so the tool goes on editing the key.
			m_tempVariable = null;
			m_keyFrames.AddKeyFrame(new KeyFrame(time, KeyColor, m_pathKey, value));
		}

		public KeyFrame CreateKeyFrame(IVariable variable, int time)
		{
			return new KeyFrame(time, KeyColor, m_pathKey, variable.Copy());
		}

		/// <summary>
		/// Writes the value into the key at the frame, which is made when missing.
		/// </summary>
		public void UpdateKeyFrame(int time, IVariable variable)
		{
			KeyFrame key = m_keyFrames.KeyFrameAt(time);
			if (key == null)
			{
				bool isTemp = m_tempVariable != null && time == m_tempTime;
				IVariable value = isTemp && variable == m_tempVariable ? variable : variable.Copy();
				if (isTemp)
					m_tempVariable = null;
				m_keyFrames.AddKeyFrame(new KeyFrame(time, KeyColor, m_pathKey, value));
			}
			else if (key.Tag != variable)
			{
				((IVariable)key.Tag).CopyFrom(variable);
			}
		}

		/// <summary>
		/// The key's own value on a key frame and the temporary value on its frame; elsewhere a new
		/// value interpolated between the keys before and after, or copied from the nearest key.
		/// </summary>
		public IVariable VariableAt(float time)
		{
			if (m_tempVariable != null && time == m_tempTime)
				return m_tempVariable;
			int count = m_keyFrames.Count;
			if (count == 0)
				return DefaultValue();

			KeyFrame first = m_keyFrames.ByIndex(0);
			KeyFrame last = m_keyFrames.ByIndex(count - 1);
			if (m_loopKeyFramesForever && time > last.Time && last.Time > first.Time)
				time = first.Time + (time - first.Time) % (last.Time - first.Time);

			KeyFrame prev = null;
			KeyFrame next = null;
			foreach (KeyFrame key in m_keyFrames)
			{
				if (key.Time <= time)
					prev = key;
				else if (next == null)
					next = key;
			}
			if (prev != null && prev.Time == time)
				return (IVariable)prev.Tag;
			if (prev == null)
				return ((IVariable)next.Tag).Copy();
			if (next == null)
				return ((IVariable)prev.Tag).Copy();
			float amount = (time - prev.Time) / (next.Time - prev.Time);
			return Interpolate((IVariable)prev.Tag, (IVariable)next.Tag, amount);
		}

		/// <summary>
		/// Keys and values are copied; the temporary key is not.
		/// </summary>
		public IFrameManager Copy()
		{
			FrameManagerBase copy = CreateEmpty();
			copy.m_loopKeyFramesForever = m_loopKeyFramesForever;
			foreach (KeyFrame key in m_keyFrames)
			{
				object tag = key.Tag is IVariable ? ((IVariable)key.Tag).Copy() : key.Tag;
				copy.m_keyFrames.AddKeyFrame(new KeyFrame(key.Time, key.Color, key.Text, tag));
			}
			return copy;
		}

		protected static float Lerp(float from, float to, float amount)
		{
			return from + (to - from) * amount;
		}

		protected static PointF Lerp(PointF from, PointF to, float amount)
		{
			return new PointF(Lerp(from.X, to.X, amount), Lerp(from.Y, to.Y, amount));
		}
	}
}
