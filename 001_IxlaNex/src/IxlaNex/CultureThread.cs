/*
 * Wraps a Thread so that the supplied delegate runs on the new thread only after Utils.FixCulture
 * has run there; Priority passes through to the wrapped thread.
 */
using System.Threading;

namespace IxlaNex
{
	public class CultureThread
	{
		private Thread m_thread;
		private ThreadStart m_threadStart;
		public CultureThread( ThreadStart threadStart )
		{
			m_threadStart = threadStart;
			m_thread = new Thread( new ThreadStart( ThreadRun ) );
		}
		public ThreadPriority Priority
		{
			get{ return m_thread.Priority; }
			set{ m_thread.Priority = value; }
		}
		public void Start()
		{
			m_thread.Start();
		}

		private void ThreadRun()
		{
			Utils.FixCulture();
			m_threadStart();			
		}
		public void Join()
		{
		}
	}
}
