using System;
using System.IO;

namespace SoundLib
{
	/// <summary>
	/// Adds the sound of several streams together, sample by sample. A stream that has ended
	/// adds silence, so the mix itself never ends. Streams that are not float streams are read
	/// through ConvertFormatStream.
	/// </summary>
	public class MixStream : FloatStream
	{
		private FloatStream[] m_streams;
		private float[] m_buffer;

		public MixStream(Stream[] streams, WaveFormat format) : base(format)
		{
			m_streams = new FloatStream[streams.Length];
			for (int i = 0; i < streams.Length; i++)
			{
				m_streams[i] = streams[i] as FloatStream;
				if (m_streams[i] == null) m_streams[i] = new ConvertFormatStream(streams[i], format);
			}
		}

		public override long Position
		{
			get { return base.Position; }
			set
			{
				base.Position = value;
				long frame = m_position / m_format.nBlockAlign;
				foreach (FloatStream s in m_streams)
				{
					s.Position = frame * s.Format.nBlockAlign;
				}
			}
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			Array.Clear(buffer, offset, count);
			if (m_buffer == null || m_buffer.Length < count) m_buffer = new float[count];
			foreach (FloatStream s in m_streams)
			{
				int read = s.ReadFloats(m_buffer, 0, count);
				for (int i = 0; i < read; i++) buffer[offset + i] += m_buffer[i];
			}
			return count;
		}
	}
}
