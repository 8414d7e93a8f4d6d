using System;

namespace SoundLib
{
	/// <summary>
	/// Endless square wave: +volume for the first half of each period and -volume for the
	/// second, the same on every channel.
	/// </summary>
	public class SquareStream : FloatStream
	{
		private float m_frequency;
		private float m_volume;
		private float m_phase;

		public SquareStream(float frequency, float volume, float phase, WaveFormat format) : base(format)
		{
			m_frequency = frequency;
			m_volume = volume;
			m_phase = phase;
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			long frame = m_position / m_format.nBlockAlign;
			double w = 2 * Math.PI * m_frequency / m_format.nSamplesPerSec;
			for (int i = 0; i < count; i += channels, frame++)
			{
				float v = Math.Sin(w * frame + m_phase) >= 0 ? m_volume : -m_volume;
				for (int c = 0; c < channels; c++) buffer[offset + i + c] = v;
			}
			return count;
		}
	}
}
