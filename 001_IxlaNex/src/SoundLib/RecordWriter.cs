using System;
using System.IO;
using System.Text;

namespace SoundLib
{
	/// <summary>
	/// Writes a WAV file: the header first, with the sizes left open, then the sound data. The
	/// sizes are filled in from the stream position when the file is closed, so data written
	/// straight to the stream after the header counts too.
	/// </summary>
	public class RecordWriter
	{
		protected Stream m_stream;
		protected WaveFormat m_format;
		private long m_headerPos;
		private long m_dataPos;

		public RecordWriter(Stream stream, WaveFormat format)
		{
			m_stream = stream;
			m_format = format;
		}

		public void WriteHeader()
		{
			m_headerPos = m_stream.Position;
			BinaryWriter w = new BinaryWriter(m_stream);
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			w.Write(0);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16);
			w.Write(m_format.wFormatTag);
			w.Write(m_format.nChannels);
			w.Write(m_format.nSamplesPerSec);
			w.Write(m_format.nAvgBytesPerSec);
			w.Write(m_format.nBlockAlign);
			w.Write(m_format.wBitsPerSample);
			w.Write(Encoding.ASCII.GetBytes("data"));
			w.Write(0);
			w.Flush();
			m_dataPos = m_stream.Position;
		}

		public void WriteWaveData(byte[] buffer, int offset, int count)
		{
			m_stream.Write(buffer, offset, count);
		}

		/// <summary>
		/// Writes the RIFF and data sizes for everything up to the current position.
		/// </summary>
		protected void UpdateHeader()
		{
			if (!m_stream.CanSeek) return;
			long end = m_stream.Position;
			BinaryWriter w = new BinaryWriter(m_stream);
			m_stream.Position = m_headerPos + 4;
			w.Write((int)(end - m_headerPos - 8));
			m_stream.Position = m_dataPos - 4;
			w.Write((int)(end - m_dataPos));
			w.Flush();
			m_stream.Position = end;
		}

		public void Close()
		{
			UpdateHeader();
			m_stream.Close();
		}
	}
}
