namespace PsdLib
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime.InteropServices;

	/// <summary>
	/// One layer of a Photoshop document, or its merged image: the name, the place in the document
	/// and the pixels (null for a layer without pixels, such as a group end).
	/// </summary>
	public class Layer
	{
		private string m_name;
		private Rectangle m_rectangle;
		private Bitmap m_bitmap;

		internal Layer(string name, Rectangle rectangle)
		{
			m_name = name;
			m_rectangle = rectangle;
		}

		public string Name
		{
			get { return m_name; }
		}

		public Rectangle Rectangle
		{
			get { return m_rectangle; }
		}

		public Bitmap Bitmap
		{
			get { return m_bitmap; }
		}

		/// <summary>
		/// Builds the bitmap from channel planes: red, green, blue and alpha for RGB, or one gray
		/// plane used for all three; a missing alpha plane means opaque.
		/// </summary>
		internal void SetPixels(byte[] red, byte[] green, byte[] blue, byte[] alpha)
		{
			int width = m_rectangle.Width;
			int height = m_rectangle.Height;
			if (width <= 0 || height <= 0 || red == null) {
				return;
			}
			byte[] pixels = new byte[width * height * 4];
			for (int i = 0; i < width * height; i++) {
				pixels[i * 4] = (blue ?? red)[i];
				pixels[i * 4 + 1] = (green ?? red)[i];
				pixels[i * 4 + 2] = red[i];
				pixels[i * 4 + 3] = alpha != null ? alpha[i] : (byte)255;
			}
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < height; y++) {
				Marshal.Copy(pixels, y * width * 4, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), width * 4);
			}
			bitmap.UnlockBits(data);
			m_bitmap = bitmap;
		}
	}
}
