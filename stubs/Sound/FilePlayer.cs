// Stand-in for the sound output device (wave-out playback through the sound card). No device is
// reached: the player takes the samples of the opened file or stream at the pace a sound card
// would play them, drops them, and reports the end of the sound.
using System;
using System.IO;
using System.Threading;

namespace SoundLib
{
	/// <summary>
	/// Plays a WAV file or a sound stream on a background thread, raising ReachedEnd when the
	/// sound ends.
	/// </summary>
	public class FilePlayer
	{
		private WaveFormat m_format;
		private Stream m_stream;
		private bool m_ownsStream;
		private Thread m_thread;
		private ManualResetEvent m_stop = new ManualResetEvent(false);

		public event EventHandler ReachedEnd;

		public FilePlayer(WaveFormat format)
		{
			m_format = format;
		}

		public void OpenFile(string fileName)
		{
			CleanUp();
			m_stream = new WaveStream(fileName);
			m_ownsStream = true;
		}

		public void OpenStream(Stream stream)
		{
			CleanUp();
			m_stream = stream;
			m_ownsStream = false;
		}

		public void Play()
		{
			if (m_stream == null || m_thread != null) return;
			m_stop.Reset();
			m_thread = new Thread(new ThreadStart(PlayLoop));
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		private void PlayLoop()
		{
			WaveFormat format = m_format;
			if (m_stream is WaveStream) format = ((WaveStream)m_stream).Format;
			else if (m_stream is FloatStream) format = ((FloatStream)m_stream).Format;
			// A tenth of a second a buffer.
			byte[] buffer = new byte[Math.Max(1, format.nAvgBytesPerSec / 10 / format.nBlockAlign) * format.nBlockAlign];
			while (true)
			{
				int read = m_stream.Read(buffer, 0, buffer.Length);
				if (read <= 0)
				{
					if (ReachedEnd != null) ReachedEnd(this, EventArgs.Empty);
					return;
				}
				if (m_stop.WaitOne((int)(read * 1000L / format.nAvgBytesPerSec))) return;
			}
		}

		public void Stop()
		{
			m_stop.Set();
			if (m_thread != null && m_thread != Thread.CurrentThread) m_thread.Join();
			m_thread = null;
		}

		/// <summary>
		/// Stops playing and closes a file that OpenFile opened.
		/// </summary>
		public void CleanUp()
		{
			Stop();
			if (m_ownsStream && m_stream != null) m_stream.Close();
			m_stream = null;
		}
	}
}
