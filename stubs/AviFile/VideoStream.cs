// Stand-in for the video stream of the Windows AVI library (AviFile); see AviManager.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AviFile
{
	/// <summary>
	/// The video of an AviManager: each frame becomes one uncompressed 24-bit bottom-up DIB chunk
	/// ('00db'). A frame of another size is scaled to the size of the first.
	/// </summary>
	public class VideoStream
	{
		private AviManager m_manager;
		private double m_frameRate;
		private int m_width;
		private int m_height;
		private int m_frameCount;

		internal VideoStream(AviManager manager, double frameRate, int width, int height)
		{
			m_manager = manager;
			m_frameRate = frameRate;
			m_width = width;
			m_height = height;
		}

		internal double FrameRate
		{
			get{return m_frameRate;}
		}

		internal int Width
		{
			get{return m_width;}
		}

		internal int Height
		{
			get{return m_height;}
		}

		internal int FrameCount
		{
			get{return m_frameCount;}
		}

		/// <summary>
		/// Rows of a DIB are padded to four bytes.
		/// </summary>
		internal int FrameSize
		{
			get{return ((m_width * 3 + 3) & ~3) * m_height;}
		}

		public void AddFrame(Bitmap bitmap)
		{
			Bitmap frame = bitmap;
			if(bitmap.Width != m_width || bitmap.Height != m_height)
			{
				frame = new Bitmap(bitmap, m_width, m_height);
			}
			BitmapData data = frame.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			int stride = (m_width * 3 + 3) & ~3;
			byte[] bytes = new byte[FrameSize];
			for(int y = 0; y < m_height; y++)
			{
				Marshal.Copy(new System.IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), bytes, (m_height - 1 - y) * stride, m_width * 3);
			}
			frame.UnlockBits(data);
			if(frame != bitmap)
			{
				frame.Dispose();
			}
			m_manager.WriteChunk("00db", bytes, bytes.Length);
			m_frameCount++;
		}
	}
}
