// Stand-in for the sound output device that plays the animation's sound track. No device is
// reached: the player takes the samples of the asked frames at the pace a sound card would play
// them and drops them.
using System;
using System.IO;
using System.Threading;

namespace SoundLib
{
	/// <summary>
	/// Plays a part of a sound stream given in animation frames (25 a second) on a background
	/// thread.
	/// </summary>
	public class FramePlayer
	{
		private WaveFormat m_format;
		private Stream m_stream;
		private Thread m_thread;
		private long m_left;
		private ManualResetEvent m_stop = new ManualResetEvent(false);

		public FramePlayer(WaveFormat format)
		{
			m_format = format;
		}

		public void OpenStream(Stream stream)
		{
			Stop();
			m_stream = stream;
		}

		public void PlayFrame(int startFrame, int frameLength)
		{
			Stop();
			m_stream.Position = FrameWriter.FrameToBytes(startFrame, m_format);
			m_left = FrameWriter.FrameToBytes(startFrame + frameLength, m_format) - m_stream.Position;
			m_stop.Reset();
			m_thread = new Thread(new ThreadStart(PlayLoop));
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		private void PlayLoop()
		{
			byte[] buffer = new byte[Math.Max(1, m_format.nAvgBytesPerSec / 10 / m_format.nBlockAlign) * m_format.nBlockAlign];
			while (m_left > 0)
			{
				int read = m_stream.Read(buffer, 0, (int)Math.Min(buffer.Length, m_left));
				if (read <= 0) return;
				m_left -= read;
				if (m_stop.WaitOne((int)(read * 1000L / m_format.nAvgBytesPerSec))) return;
			}
		}

		public void Stop()
		{
			m_stop.Set();
			if (m_thread != null && m_thread != Thread.CurrentThread) m_thread.Join();
			m_thread = null;
		}

		public void CleanUp()
		{
			Stop();
			m_stream = null;
		}
	}
}
