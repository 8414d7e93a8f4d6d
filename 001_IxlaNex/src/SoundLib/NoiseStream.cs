using System;

namespace SoundLib
{
	/// <summary>
	/// Endless white noise from -volume to +volume, the same on every channel. Noise has no
	/// phase; the phase only seeds the random numbers.
	/// </summary>
	public class NoiseStream : FloatStream
	{
		private float m_volume;
		private Random m_random;

		public NoiseStream(float volume, float phase, WaveFormat format) : base(format)
		{
			m_volume = volume;
			m_random = new Random((int)(phase * 1000));
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			for (int i = 0; i < count; i += channels)
			{
				float v = (float)(m_volume * (2 * m_random.NextDouble() - 1));
				for (int c = 0; c < channels; c++) buffer[offset + i + c] = v;
			}
			return count;
		}
	}
}
