using System;

namespace SoundLib
{
	/// <summary>
	/// Endless sawtooth wave rising from -volume to +volume once a period, the same on every
	/// channel. The phase is in radians, as for SineStream.
	/// </summary>
	public class SawtoothStream : FloatStream
	{
		private float m_frequency;
		private float m_volume;
		private float m_phase;

		public SawtoothStream(float frequency, float volume, float phase, WaveFormat format) : base(format)
		{
			m_frequency = frequency;
			m_volume = volume;
			m_phase = phase;
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			long frame = m_position / m_format.nBlockAlign;
			double cycles = m_phase / (2 * Math.PI);
			for (int i = 0; i < count; i += channels, frame++)
			{
				double t = (double)m_frequency * frame / m_format.nSamplesPerSec + cycles;
				float v = (float)(m_volume * (2 * (t - Math.Floor(t)) - 1));
				for (int c = 0; c < channels; c++) buffer[offset + i + c] = v;
			}
			return count;
		}
	}
}
