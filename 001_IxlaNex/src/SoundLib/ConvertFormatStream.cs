using System;
using System.IO;

namespace SoundLib
{
	/// <summary>
	/// Gives the sound of a wave stream in another format: the samples are decoded, resampled
	/// by linear interpolation and mapped to the channels of the new format. The source format
	/// is taken from a WaveStream or FloatStream; other streams are read as the new format.
	/// </summary>
	public class ConvertFormatStream : FloatStream
	{
		private Stream m_source;
		private WaveFormat m_sourceFormat;
		private byte[] m_raw;
		private float[] m_samples;

		public ConvertFormatStream(Stream source, WaveFormat format) : base(format)
		{
			m_source = source;
			if (source is WaveStream) m_sourceFormat = ((WaveStream)source).Format;
			else if (source is FloatStream) m_sourceFormat = ((FloatStream)source).Format;
			else m_sourceFormat = format;
		}

		internal Stream Source
		{
			get { return m_source; }
		}

		public override long Length
		{
			get
			{
				long frames = m_source.Length / m_sourceFormat.nBlockAlign;
				return frames * m_format.nSamplesPerSec / m_sourceFormat.nSamplesPerSec * m_format.nBlockAlign;
			}
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			int srcChannels = m_sourceFormat.nChannels;
			int srcBlock = m_sourceFormat.nBlockAlign;
			int frames = count / channels;
			if (frames == 0) return 0;
			long outFrame = m_position / m_format.nBlockAlign;
			double ratio = (double)m_sourceFormat.nSamplesPerSec / m_format.nSamplesPerSec;
			long first = (long)Math.Floor(outFrame * ratio);
			long last = (long)Math.Floor((outFrame + frames - 1) * ratio) + 1;
			int need = (int)(last - first + 1);

			// The source is read from the first frame needed; the last frame of one read is the
			// first of the next, so the source is moved back to it.
			if (m_source.CanSeek && m_source.Position != first * srcBlock) m_source.Position = first * srcBlock;
			if (m_raw == null || m_raw.Length < need * srcBlock) m_raw = new byte[need * srcBlock];
			int got = 0;
			int read;
			while (got < need * srcBlock && (read = m_source.Read(m_raw, got, need * srcBlock - got)) > 0) got += read;
			int gotFrames = got / srcBlock;
			if (m_samples == null || m_samples.Length < need * srcChannels) m_samples = new float[need * srcChannels];
			ToFloats(m_raw, 0, gotFrames * srcBlock, m_samples, m_sourceFormat);

			int produced = 0;
			for (; produced < frames; produced++)
			{
				double s = (outFrame + produced) * ratio - first;
				int i0 = (int)s;
				if (i0 >= gotFrames) break;
				int i1 = Math.Min(i0 + 1, gotFrames - 1);
				float t = (float)(s - i0);
				for (int c = 0; c < channels; c++)
				{
					float a, b;
					if (channels == 1 && srcChannels > 1)
					{
						a = (m_samples[i0 * srcChannels] + m_samples[i0 * srcChannels + 1]) / 2;
						b = (m_samples[i1 * srcChannels] + m_samples[i1 * srcChannels + 1]) / 2;
					}
					else
					{
						int sc = Math.Min(c, srcChannels - 1);
						a = m_samples[i0 * srcChannels + sc];
						b = m_samples[i1 * srcChannels + sc];
					}
					buffer[offset + produced * channels + c] = a + (b - a) * t;
				}
			}
			return produced * channels;
		}
	}
}
