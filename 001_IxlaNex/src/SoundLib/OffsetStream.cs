using System;
using System.Collections;

namespace SoundLib
{
	/// <summary>
	/// Lays sounds out on a time line: each node's stream starts at its offset (in bytes of the
	/// format) and the sounds that overlap are added together. The volume controller then
	/// scales the result for the time it covers.
	/// </summary>
	public class OffsetStream : FloatStream
	{
		/// <summary>
		/// A sound and the byte offset in the time line where it starts.
		/// </summary>
		public class OffsetStreamNode
		{
			public FloatStream Stream;
			public long Offset;

			public OffsetStreamNode(FloatStream stream, long offset)
			{
				Stream = stream;
				Offset = offset;
			}
		}

		private ArrayList m_nodes = new ArrayList();
		private IVolumeController m_volumeController;
		private float[] m_mix;
		private float[] m_buffer;

		public OffsetStream(WaveFormat format, IVolumeController volumeController) : base(format)
		{
			m_volumeController = volumeController;
		}

		public void AddNode(OffsetStreamNode node)
		{
			m_nodes.Add(node);
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			int frames = count / channels;
			long frame = m_position / m_format.nBlockAlign;
			if (m_mix == null || m_mix.Length != count)
			{
				m_mix = new float[count];
				m_buffer = new float[count];
			}
			Array.Clear(m_mix, 0, count);
			foreach (OffsetStreamNode node in m_nodes)
			{
				long local = frame - node.Offset / m_format.nBlockAlign;
				if (local + frames <= 0) continue;
				int skip = (int)Math.Max(0, -local);
				long position = Math.Max(0, local) * node.Stream.Format.nBlockAlign;
				if (node.Stream.Position != position) node.Stream.Position = position;
				int read = node.Stream.ReadFloats(m_buffer, 0, (frames - skip) * channels);
				for (int i = 0; i < read; i++) m_mix[skip * channels + i] += m_buffer[i];
			}
			if (m_volumeController.IsActive)
			{
				float rate = m_format.nSamplesPerSec;
				m_volumeController.ApplyVolumePan(m_mix, frame / rate, (frame + frames) / rate, m_format);
			}
			Array.Copy(m_mix, 0, buffer, offset, count);
			return count;
		}
	}
}
