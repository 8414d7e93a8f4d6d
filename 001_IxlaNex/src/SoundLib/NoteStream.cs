using System;

namespace SoundLib
{
	/// <summary>
	/// Plays a sound for a while at a given time: silence until start seconds, then the source
	/// for length seconds, and then the stream ends.
	/// </summary>
	public class NoteStream : FloatStream
	{
		private FloatStream m_source;
		private long m_startFrame;
		private long m_endFrame;

		public NoteStream(WaveFormat format, FloatStream source, float start, float length) : base(format)
		{
			m_source = source;
			m_startFrame = (long)(start * format.nSamplesPerSec);
			m_endFrame = (long)((start + length) * format.nSamplesPerSec);
		}

		public override long Position
		{
			get { return base.Position; }
			set
			{
				base.Position = value;
				long frame = m_position / m_format.nBlockAlign;
				m_source.Position = Math.Max(0, frame - m_startFrame) * m_source.Format.nBlockAlign;
			}
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			long frame = m_position / m_format.nBlockAlign;
			int frames = (int)Math.Max(0, Math.Min(count / channels, m_endFrame - frame));
			int silent = (int)Math.Max(0, Math.Min(frames, m_startFrame - frame));
			Array.Clear(buffer, offset, frames * channels);
			if (frames > silent)
			{
				m_source.ReadFloats(buffer, offset + silent * channels, (frames - silent) * channels);
			}
			return frames * channels;
		}
	}
}
