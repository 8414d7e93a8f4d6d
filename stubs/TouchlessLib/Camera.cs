// Stand-in for the Touchless webcam library's camera (TouchlessLib.Camera). These machines have no
// webcam: the camera delivers blank frames of its capture size at the rate it is started with.
using System;
using System.Drawing;
using System.Threading;

namespace TouchlessLib
{
	/// <summary>
	/// Carries one captured frame; the receiver owns the image.
	/// </summary>
	public class CameraEventArgs : EventArgs
	{
		private Bitmap m_image;

		public CameraEventArgs(Bitmap image)
		{
			m_image = image;
		}
		public Bitmap Image
		{
			get { return m_image; }
		}
	}

	/// <summary>
	/// A capture device that raises OnImageCaptured for every frame, from a capture thread.
	/// </summary>
	public class Camera : IDisposable
	{
		public delegate void CameraEventHandler(object sender, CameraEventArgs e);
		public event CameraEventHandler OnImageCaptured;

		private int m_width = 320;
		private int m_height = 240;
		private Timer m_timer;

		public int CaptureWidth
		{
			get { return m_width; }
		}
		public int CaptureHeight
		{
			get { return m_height; }
		}

		/// <summary>
		/// Starts capturing at the given frames per second.
		/// </summary>
		internal void Start(int fps)
		{
			Stop();
			int period = 1000 / Math.Max(1, fps);
			m_timer = new Timer(new TimerCallback(Capture), null, 0, period);
		}

		internal void Stop()
		{
			if (m_timer != null)
				m_timer.Dispose();
			m_timer = null;
		}

		/// <summary>
		/// Takes one frame: a blank (black) picture, since no device delivers any.
		/// </summary>
		private void Capture(object state)
		{
			CameraEventHandler handler = OnImageCaptured;
			if (handler == null)
				return;
			Bitmap frame = new Bitmap(m_width, m_height);
			using (Graphics g = Graphics.FromImage(frame))
				g.Clear(Color.Black);
			handler(this, new CameraEventArgs(frame));
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
