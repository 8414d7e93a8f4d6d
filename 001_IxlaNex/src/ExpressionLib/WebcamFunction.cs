using System;
using System.Drawing;
using System.Windows.Forms;
using TouchlessLib;
using WebCamLib;
using ImageLib;
using System.Runtime.CompilerServices;

namespace ExpressionLib {
	/// <summary>
	/// All state is static, so every instance shares one camera and one latest frame.
	/// </summary>
	public class WebcamFunction : IRandomFunction, IIntelligenceFunction, IFunction {
		static CameraHelper m_helper = null;
		static int m_width = 0;
		static int m_height = 0;
		public WebcamFunction() {
		}
		public static void Stop() {
			if (m_helper != null)
				m_helper.Dispose();
			m_helper = null;
			if (m_bmp.Item != null)
				m_bmp.Item = null;
		}
		#region IFunction Members

		public string Name {
			get { return "Webcam"; }
		}
		public string Documentation {
			get { return "Webcam()\t- Returns an image of the webcam."; }
		}
		public object Run(object[]@params) {
			return DefaultBitmap();
		}
		/// <summary>
		/// The lock pairs with the clone in DefaultBitmap so a frame is not replaced while it is
		/// being copied. Assigning through m_bmp disposes the previous frame.
		/// </summary>
		void Camera_OnImageCaptured(object sender, CameraEventArgs e) {
			try {
				lock (m_dummy) {
					m_bmp.Item = e.Image;
					m_bmp.Item.SetResolution(96, 96);
				}
				GC.Collect();
			} catch (Exception exc) {
				Console.WriteLine(exc.Message);
			}
		}
		/// <summary>
		/// Returns a copy, so the caller owns it and the shared frame can be disposed when the next
		/// one arrives.
		/// </summary>
		private Bitmap DefaultBitmap() {
			lock (m_dummy) {
				if (m_bmp.Item == null) {
					m_bmp.Item = new Bitmap(320, 240);
					Graphics g = Graphics.FromImage(m_bmp.Item);
					g.Clear(Color.Lime); // Use to indicate that this expression must be updated for clean rendering
				}
				return (Bitmap) m_bmp.Item.Clone();
			}
		}
		#endregion

		#region IRandomFunction Members

		public object Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative) {
			if (calc.RunExpressions) {
				if (m_helper == null) {
					// If the constructor throws, m_helper stays null and the next call tries
					// again. The lime frame marks that no capture is available.
					try {
						m_helper = new CameraHelper(25);
						m_width = m_helper.Camera.CaptureWidth;
						m_height = m_helper.Camera.CaptureHeight;
						m_helper.Camera.OnImageCaptured += new TouchlessLib.Camera.CameraEventHandler(Camera_OnImageCaptured);
					} catch {
						m_bmp.Item = new Bitmap(640, 480);
						Graphics g = Graphics.FromImage(m_bmp.Item);
						g.Clear(Color.Lime); // Use to indicate that this expression must be updated for clean rendering
					}
				}
				lock (m_dummy) {
					return DefaultBitmap();
				}
			} else {
				return DefaultBitmap();
			}
		}

		#endregion

		private static Bodyguard<Bitmap> m_bmp = new Bodyguard<Bitmap>(true);
		private static object m_dummy = new object();
	}
}
