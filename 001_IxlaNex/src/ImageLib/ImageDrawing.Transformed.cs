using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ImageLib
{
	/// <summary>
	/// Draws 32bpp ARGB images into a buffer through a transform from image pixels to buffer
	/// pixels, without Graphics: Fast takes the nearest pixel, Nice blends the four nearest;
	/// a mask's alpha, where given, scales what each buffer pixel receives. DeformedImage warps
	/// an image over a grid of moved corner points.
	/// </summary>
	public unsafe partial class ImageDrawing
	{
		private enum BlendMode
		{
			Over,
			Overwrite
		}

		static public void DrawImageFast(Bitmap image, Bitmap buffer, Matrix transform)
		{
			Draw(image, buffer, transform, null, false, BlendMode.Over);
		}

		static public void DrawImageFast(Bitmap image, Bitmap buffer, Matrix transform, Bitmap mask)
		{
			Draw(image, buffer, transform, mask, false, BlendMode.Over);
		}

		static public void DrawImageNice(Bitmap image, Bitmap buffer, Matrix transform)
		{
			Draw(image, buffer, transform, null, true, BlendMode.Over);
		}

		static public void DrawImageNice(Bitmap image, Bitmap buffer, Matrix transform, Bitmap mask)
		{
			Draw(image, buffer, transform, mask, true, BlendMode.Over);
		}

		/// <summary>
		/// Copies the image pixels over the buffer, alpha included, without blending.
		/// </summary>
		static public void DrawImageFastOverwrite(Bitmap image, Bitmap buffer, Matrix transform)
		{
			Draw(image, buffer, transform, null, false, BlendMode.Overwrite);
		}

		/// <summary>
		/// Lays the image over the buffer by its alpha: clear image pixels leave the buffer as it
		/// is, as when a stroke is stamped onto canvas tiles.
		/// </summary>
		static public void DrawImageFastIfTransparent(Bitmap image, Bitmap buffer, Matrix transform)
		{
			Draw(image, buffer, transform, null, false, BlendMode.Over);
		}

		static public void DrawImageFastIfTransparent(Bitmap image, Bitmap buffer, Matrix transform, Bitmap mask)
		{
			Draw(image, buffer, transform, mask, false, BlendMode.Over);
		}

		private static void Draw(Bitmap image, Bitmap buffer, Matrix transform, Bitmap mask, bool nice, BlendMode mode)
		{
			if (!transform.IsInvertible)
				return;
			int iw = image.Width, ih = image.Height;
			int bw = buffer.Width, bh = buffer.Height;
			PointF[] corners = new PointF[] { new PointF(0, 0), new PointF(iw, 0), new PointF(0, ih), new PointF(iw, ih) };
			transform.TransformPoints(corners);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (PointF c in corners)
			{
				minX = Math.Min(minX, c.X); minY = Math.Min(minY, c.Y);
				maxX = Math.Max(maxX, c.X); maxY = Math.Max(maxY, c.Y);
			}
			int x0 = Math.Max(0, (int)Math.Floor(minX)), y0 = Math.Max(0, (int)Math.Floor(minY));
			int x1 = Math.Min(bw - 1, (int)Math.Ceiling(maxX)), y1 = Math.Min(bh - 1, (int)Math.Ceiling(maxY));
			if (x1 < x0 || y1 < y0)
				return;

			Matrix inverse = transform.Clone();
			inverse.Invert();
			float[] e = inverse.Elements;

			BitmapData src = image.LockBits(new Rectangle(0, 0, iw, ih), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dst = buffer.LockBits(new Rectangle(0, 0, bw, bh), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData msk = null;
			if (mask != null)
				msk = mask.LockBits(new Rectangle(0, 0, mask.Width, mask.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte* pSrc = (byte*)(void*)src.Scan0;
			byte* pix = stackalloc byte[4];
			for (int y = y0; y <= y1; y++)
			{
				byte* row = (byte*)(void*)dst.Scan0 + y * dst.Stride;
				for (int x = x0; x <= x1; x++)
				{
					// The centre of the buffer pixel, in image pixels.
					float u = e[0] * (x + 0.5f) + e[2] * (y + 0.5f) + e[4];
					float v = e[1] * (x + 0.5f) + e[3] * (y + 0.5f) + e[5];
					if (u < 0 || v < 0 || u >= iw || v >= ih)
						continue;
					if (nice)
						SampleBilinear(pSrc, src.Stride, iw, ih, u - 0.5f, v - 0.5f, pix);
					else
					{
						byte* s = pSrc + (int)v * src.Stride + (int)u * 4;
						pix[0] = s[0]; pix[1] = s[1]; pix[2] = s[2]; pix[3] = s[3];
					}
					float m = 1;
					if (msk != null)
					{
						if (x >= mask.Width || y >= mask.Height)
							continue;
						m = ((byte*)(void*)msk.Scan0 + y * msk.Stride + x * 4)[3] / 255f;
						if (m == 0)
							continue;
					}
					byte* d = row + x * 4;
					switch (mode)
					{
						case BlendMode.Overwrite:
							d[0] = pix[0]; d[1] = pix[1]; d[2] = pix[2]; d[3] = pix[3];
							break;
						default:
							BlendOver(d, pix, m);
							break;
					}
				}
			}
			if (msk != null)
				mask.UnlockBits(msk);
			image.UnlockBits(src);
			buffer.UnlockBits(dst);
		}

		/// <summary>
		/// Lays the colour s, its alpha scaled by factor, over d (both B, G, R, A, not
		/// premultiplied).
		/// </summary>
		private static void BlendOver(byte* d, byte* s, float factor)
		{
			float sa = s[3] / 255f * factor;
			if (sa <= 0)
				return;
			float da = d[3] / 255f;
			float oa = sa + da * (1 - sa);
			for (int c = 0; c < 3; c++)
				d[c] = (byte)((s[c] * sa + d[c] * da * (1 - sa)) / oa + 0.5f);
			d[3] = (byte)(oa * 255 + 0.5f);
		}

		private static void SampleBilinear(byte* p, int stride, int w, int h, float u, float v, byte* result)
		{
			int ix = (int)Math.Floor(u), iy = (int)Math.Floor(v);
			float fx = u - ix, fy = v - iy;
			int xa = Math.Max(0, Math.Min(w - 1, ix)), xb = Math.Max(0, Math.Min(w - 1, ix + 1));
			int ya = Math.Max(0, Math.Min(h - 1, iy)), yb = Math.Max(0, Math.Min(h - 1, iy + 1));
			byte* p00 = p + ya * stride + xa * 4, p10 = p + ya * stride + xb * 4;
			byte* p01 = p + yb * stride + xa * 4, p11 = p + yb * stride + xb * 4;
			// Colours are weighted by their alpha, so clear neighbours do not darken the edge.
			float w00 = (1 - fx) * (1 - fy) * p00[3], w10 = fx * (1 - fy) * p10[3];
			float w01 = (1 - fx) * fy * p01[3], w11 = fx * fy * p11[3];
			float wa = w00 + w10 + w01 + w11;
			for (int c = 0; c < 3; c++)
				result[c] = wa > 0 ? (byte)((p00[c] * w00 + p10[c] * w10 + p01[c] * w01 + p11[c] * w11) / wa + 0.5f) : (byte)0;
			result[3] = (byte)(wa + 0.5f);
		}

		static public Bitmap DeformedImage(Bitmap image, PointF[,] grid, int units, Matrix transform, ref PointF location)
		{
			return DeformedImage(image, grid, units, transform, ref location, int.MaxValue, int.MaxValue);
		}

		/// <summary>
		/// The image warped so that the corners of its units x units cells land on the grid points
		/// (grid[x, y], mapped by transform), as a bitmap of the warped area cut to the screen;
		/// location gets its top left corner. Each cell is drawn as two triangles. Returns null
		/// when nothing lies on the screen.
		/// </summary>
		static public Bitmap DeformedImage(Bitmap image, PointF[,] grid, int units, Matrix transform, ref PointF location, int screenWidth, int screenHeight)
		{
			int n = units + 1;
			PointF[] flat = new PointF[n * n];
			for (int y = 0; y < n; y++)
				for (int x = 0; x < n; x++)
					flat[y * n + x] = grid[x, y];
			transform.TransformPoints(flat);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (PointF p in flat)
			{
				minX = Math.Min(minX, p.X); minY = Math.Min(minY, p.Y);
				maxX = Math.Max(maxX, p.X); maxY = Math.Max(maxY, p.Y);
			}
			int left = (int)Math.Floor(minX), top = (int)Math.Floor(minY);
			if (screenWidth != int.MaxValue)
			{
				left = Math.Max(0, left);
				top = Math.Max(0, top);
			}
			int right = (int)Math.Min(screenWidth, Math.Ceiling(maxX)), bottom = (int)Math.Min(screenHeight, Math.Ceiling(maxY));
			if (right <= left || bottom <= top)
				return null;
			location = new PointF(left, top);

			Bitmap ret = new Bitmap(right - left, bottom - top, PixelFormat.Format32bppArgb);
			float cw = image.Width / (float)units, ch = image.Height / (float)units;
			using (Graphics g = Graphics.FromImage(ret))
			{
				g.Clear(Color.Transparent);
				g.InterpolationMode = InterpolationMode.Bilinear;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				for (int y = 0; y < units; y++)
				{
					for (int x = 0; x < units; x++)
					{
						PointF p00 = Shift(flat[y * n + x], left, top), p10 = Shift(flat[y * n + x + 1], left, top);
						PointF p01 = Shift(flat[(y + 1) * n + x], left, top), p11 = Shift(flat[(y + 1) * n + x + 1], left, top);
						RectangleF cell = new RectangleF(x * cw, y * ch, cw, ch);
						// Upper left triangle, then the lower right one with the fourth corner of
						// its parallelogram as the image's upper left.
						DrawTriangle(g, image, cell, new PointF[] { p00, p10, p01 }, new PointF[] { p00, p10, p01 });
						PointF ul = new PointF(p10.X + p01.X - p11.X, p10.Y + p01.Y - p11.Y);
						DrawTriangle(g, image, cell, new PointF[] { ul, p10, p01 }, new PointF[] { p11, p01, p10 });
					}
				}
			}
			return ret;
		}

		private static PointF Shift(PointF p, int left, int top)
		{
			return new PointF(p.X - left, p.Y - top);
		}

		private static void DrawTriangle(Graphics g, Bitmap image, RectangleF cell, PointF[] dest, PointF[] triangle)
		{
			// The clip triangle is grown by half a pixel, so neighbouring triangles leave no gap.
			float cx = (triangle[0].X + triangle[1].X + triangle[2].X) / 3;
			float cy = (triangle[0].Y + triangle[1].Y + triangle[2].Y) / 3;
			PointF[] grown = new PointF[3];
			for (int i = 0; i < 3; i++)
			{
				float dx = triangle[i].X - cx, dy = triangle[i].Y - cy;
				float len = (float)Math.Sqrt(dx * dx + dy * dy);
				float f = len > 0 ? (len + 0.5f) / len : 1;
				grown[i] = new PointF(cx + dx * f, cy + dy * f);
			}
			GraphicsPath clip = new GraphicsPath();
			clip.AddPolygon(grown);
			g.SetClip(clip);
			g.DrawImage(image, dest, cell, GraphicsUnit.Pixel);
			g.ResetClip();
			clip.Dispose();
		}
	}
}
