using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace IxlaNex
{
	/// <summary>
	/// Pixel work of the screen effect elements on the back buffer: moving pixels by a map, and
	/// changing colours.
	/// </summary>
	internal static class EffectImaging
	{
		/// <summary>
		/// Maps a back buffer pixel to the point it takes its colour from.
		/// </summary>
		public delegate PointF SourceMap(float x, float y);

		public static int[] GetPixels(Bitmap bitmap)
		{
			Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] pixels = new int[bitmap.Width * bitmap.Height];
			for (int y = 0; y < bitmap.Height; y++)
				Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), pixels, y * bitmap.Width, bitmap.Width);
			bitmap.UnlockBits(data);
			return pixels;
		}

		public static void SetPixels(Bitmap bitmap, int[] pixels)
		{
			Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData data = bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < bitmap.Height; y++)
				Marshal.Copy(pixels, y * bitmap.Width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), bitmap.Width);
			bitmap.UnlockBits(data);
		}

		/// <summary>
		/// Every pixel takes the colour found at map(x, y), the nearest pixel; a point outside
		/// the bitmap keeps the pixel as it was.
		/// </summary>
		public static void Displace(Bitmap bitmap, SourceMap map)
		{
			int w = bitmap.Width, h = bitmap.Height;
			int[] src = GetPixels(bitmap);
			int[] dst = new int[src.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					PointF s = map(x, y);
					int sx = (int)Math.Round(s.X), sy = (int)Math.Round(s.Y);
					dst[y * w + x] = (sx >= 0 && sy >= 0 && sx < w && sy < h) ? src[sy * w + sx] : src[y * w + x];
				}
			}
			SetPixels(bitmap, dst);
		}

		/// <summary>
		/// The element's origin and unit length on screen, from the absolute or the current
		/// transform.
		/// </summary>
		public static PointF Center(IGraphics g, object sender, bool absolute, out float unit)
		{
			Matrix matrix = absolute ? g.GetScreenTransform(sender) : g.GetTransform(sender);
			float[] e = matrix.Elements;
			unit = (float)Math.Sqrt(Math.Abs(e[0] * e[3] - e[1] * e[2]));
			return new PointF(e[4], e[5]);
		}
	}
}
