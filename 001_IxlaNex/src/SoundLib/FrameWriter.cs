using System;

namespace SoundLib
{
	/// <summary>
	/// Writes the sound of animation frames to a WAV file, at 25 frames a second.
	/// </summary>
	public class FrameWriter : RecordWriter
	{
		public const int FRAMES_PER_SECOND = 25;

		public FrameWriter(System.IO.Stream stream, WaveFormat format) : base(stream, format)
		{
		}

		/// <summary>
		/// Byte offset of the start of a frame in sound of the given format.
		/// </summary>
		public static long FrameToBytes(int frame, WaveFormat format)
		{
			return (long)frame * format.nSamplesPerSec / FRAMES_PER_SECOND * format.nBlockAlign;
		}

		/// <summary>
		/// Writes frameLength frames of the stream from startFrame on, and the header sizes.
		/// </summary>
		public void WriteWaveData(MixStream stream, int startFrame, int frameLength)
		{
			stream.Position = FrameToBytes(startFrame, m_format);
			long left = FrameToBytes(startFrame + frameLength, m_format) - stream.Position;
			byte[] buffer = new byte[m_format.nBlockAlign * 4096];
			while (left > 0)
			{
				int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
				if (read <= 0) break;
				WriteWaveData(buffer, 0, read);
				left -= read;
			}
			UpdateHeader();
		}
	}
}
