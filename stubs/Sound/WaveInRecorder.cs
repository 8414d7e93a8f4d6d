// Stand-in for the sound input device (wave-in recording from the microphone). No device is
// reached: the recorder delivers silence, one buffer at a time, at the pace a sound card would
// fill the buffers.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SoundLib
{
	/// <summary>
	/// Records in the given format and hands each filled buffer to the callback, on a
	/// background thread, until it is disposed.
	/// </summary>
	public class WaveInRecorder : IDisposable
	{
		private WaveFormat m_format;
		private int m_bufferSize;
		private BufferDoneEventHandler m_doneProc;
		private IntPtr m_buffer;
		private Thread m_thread;
		private ManualResetEvent m_stop = new ManualResetEvent(false);

		public WaveInRecorder(int device, WaveFormat format, int bufferSize, int bufferCount, BufferDoneEventHandler doneProc)
		{
			m_format = format;
			m_bufferSize = bufferSize;
			m_doneProc = doneProc;
			m_buffer = Marshal.AllocHGlobal(bufferSize);
			Marshal.Copy(new byte[bufferSize], 0, m_buffer, bufferSize);
			m_thread = new Thread(new ThreadStart(RecordLoop));
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		private void RecordLoop()
		{
			int wait = (int)(m_bufferSize * 1000L / m_format.nAvgBytesPerSec);
			while (!m_stop.WaitOne(wait))
			{
				m_doneProc(m_buffer, m_bufferSize);
			}
		}

		public void Dispose()
		{
			if (m_thread == null) return;
			m_stop.Set();
			m_thread.Join();
			m_thread = null;
			Marshal.FreeHGlobal(m_buffer);
		}
	}
}
