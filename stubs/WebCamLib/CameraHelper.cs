// Stand-in for the webcam capture helper (WebCamLib): opens the first camera of the Touchless
// stand-in and runs it at the asked frame rate.
using System;
using TouchlessLib;

namespace WebCamLib
{
	/// <summary>
	/// Owns a running camera until it is disposed.
	/// </summary>
	public class CameraHelper : IDisposable
	{
		private Camera m_camera;

		public CameraHelper(int fps)
		{
			m_camera = new Camera();
			m_camera.Start(fps);
		}
		public Camera Camera
		{
			get { return m_camera; }
		}
		public void Dispose()
		{
			if (m_camera != null)
				m_camera.Dispose();
			m_camera = null;
		}
	}
}
