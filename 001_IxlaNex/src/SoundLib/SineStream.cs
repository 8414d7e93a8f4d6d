using System;

namespace SoundLib
{
	/// <summary>
	/// Endless sine tone: volume * sin(2 pi frequency t + phase), the same on every channel.
	/// </summary>
	public class SineStream : FloatStream
	{
		private float m_frequency;
		private float m_volume;
		private float m_phase;

		public SineStream(float frequency, float volume, float phase, WaveFormat format) : base(format)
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
				float v = (float)(m_volume * Math.Sin(w * frame + m_phase));
				for (int c = 0; c < channels; c++) buffer[offset + i + c] = v;
			}
			return count;
		}
	}
}
