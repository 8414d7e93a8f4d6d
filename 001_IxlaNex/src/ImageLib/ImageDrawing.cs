/*
 * Composites pixels of 32bpp ARGB bitmaps through unsafe pointers into LockBits memory.
 * DrawBackground blends a background bitmap into the overlapping part of a foreground bitmap, both
 * placed by integer positions in a shared space. ClipImage replaces an image's alpha with a mask's
 * alpha sampled through an affine transform. Each method locks its bitmaps at the start, unlocks
 * them at the end, and writes only into the bitmap it locked ReadWrite.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ImageLib
{
	public unsafe partial class ImageDrawing
	{
		/// <summary>
		/// Writes into foreground only. Positions are truncated to int and the two rectangles are
		/// intersected in shared coordinates, which keeps every pointer inside both bitmaps. The
		/// bk* locals are read from the foreground pixel and the fg* locals from the background
		/// pixel. With a = foreground alpha and b = background alpha (0..1), the foreground colour
		/// gets weight b*a + 1 - b and the background colour gets b*(1 - a). Example: a = 0, b = 1
		/// copies the background colour; a = 1 keeps the foreground colour. The stored alpha is the
		/// byte sum, capped at 255.
		/// </summary>
		static public void DrawBackground(Bitmap background, Bitmap foreground, PointF backgroundPos, PointF foregroundPos){

			int bkPosX = (int)backgroundPos.X;
			int bkPosY = (int)backgroundPos.Y;
			int fgPosX = (int)foregroundPos.X;
			int fgPosY = (int)foregroundPos.Y;
			int bkWidth = background.Width;
			int bkHeight = background.Height;
			int fgWidth = foreground.Width;
			int fgHeight = foreground.Height;

			// Rectangles that only touch pass this test but give an empty loop below.
			if (bkPosX + bkWidth < fgPosX || bkPosX > fgPosX + fgWidth || bkPosY + bkHeight < fgPosY || bkPosY > fgPosY + fgHeight )
				return; //test if the two bitmap overlap

			BitmapData bkData = background.LockBits(new Rectangle(0, 0, background.Width, background.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData fgData = foreground.LockBits(new Rectangle(0, 0, foreground.Width, foreground.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			//calculate overlap rectangle
			int startX = Math.Max(bkPosX, fgPosX);
			int startY = Math.Max(bkPosY, fgPosY);
			int endX = Math.Min(bkPosX + bkWidth, fgPosX + fgWidth);
			int endY = Math.Min(bkPosY + bkHeight,fgPosY + fgHeight);

			int bkStride = bkData.Stride;
			int fgStride = fgData.Stride;
			byte* pBk = (byte*)(void*)bkData.Scan0;
			byte* pFg = (byte*)(void*)fgData.Scan0;
			//paint background pixels to foreground image
			for (int i = startX; i < endX; i ++){
				for (int j=startY; j < endY; j ++){
					byte* pBkPixel = pBk + (i-bkPosX) * 4 + (j-bkPosY) * bkStride;
					byte* pFgPixel = pFg + (i-fgPosX) * 4 + (j-fgPosY) * fgStride;
					byte bkBlue = *pFgPixel;
					byte bkGreen = *(pFgPixel + 1);
					byte bkRed = *(pFgPixel + 2);
					byte bkAlpha = *(pFgPixel + 3);
					byte fgAlpha = *(pBkPixel + 3);
					byte fgBlue = *pBkPixel;
					byte fgGreen = *(pBkPixel + 1);
					byte fgRed = *(pBkPixel + 2);
					// composite images
					float alpha = (float)bkAlpha / 255f;
					float alpha1 = (float)fgAlpha / 255f;
					alpha = alpha1 * alpha + 1 - alpha1;
					alpha1 = 1 - alpha;
					*pFgPixel = (byte)(bkBlue * alpha + fgBlue * alpha1);
					*(pFgPixel + 1) = (byte)(bkGreen * alpha + fgGreen * alpha1);
					*(pFgPixel + 2) = (byte)(bkRed * alpha + fgRed * alpha1);
					*(pFgPixel + 3) = bkAlpha + fgAlpha >= 255 ? (byte)255 : (byte)(bkAlpha + fgAlpha);
				}
			}
		
			background.UnlockBits(bkData);
			foreground.UnlockBits(fgData);
		}
		
		/// <summary>
		/// Sets each image pixel's alpha from the mask and leaves its colour bytes alone. Elements
		/// is [m11, m12, m21, m22, dx, dy], so pixel (i, j) samples mask point (m11*i + m21*j + dx,
		/// m12*i + m22*j + dy). The transform therefore maps image coordinates into mask
		/// coordinates. With a translation of (10, 0), image pixel (0, 0) reads mask pixel (10, 0).
		/// Pixels that land outside the mask become fully transparent.
		/// </summary>
		static public void ClipImage(Bitmap image, Bitmap mask, System.Drawing.Drawing2D.Matrix transform) {
			int imgW = image.Width;
			int imgH = image.Height;
			int maskW = mask.Width;
			int maskH = mask.Height;
			BitmapData maskData = mask.LockBits(new System.Drawing.Rectangle(0,0,maskW, maskH), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData imgData = image.LockBits(new System.Drawing.Rectangle(0,0,imgW, imgH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			float [] elements = transform.Elements;
			for (int i = 0; i < imgW; i++){
				for (int j = 0; j < imgH; j++){
					byte* pPixel = (byte*)(void*)imgData.Scan0 + 4 * i + j * imgData.Stride;
					//coordinates after transform
					float tX = elements[0] * i + elements[2] * j + elements[4];
					float tY = elements[1] * i + elements[3] * j + elements[5];
					// The int cast truncates toward zero, so a coordinate such as -0.5 lands on
					// column 0 and counts as inside the mask.
					int X = (int)tX;
					int Y = (int)tY;
					if (X >=0 && Y >= 0 && X < maskW && Y < maskH){
						//point in mask
						byte* pMask = (byte*)(void*)maskData.Scan0 + 4 * X + Y * maskData.Stride;
						//alpha = alpha
						*(pPixel + 3) = *(pMask + 3);
					}
					else
						*(pPixel + 3) = 0; // point not in image
				}
			}
			mask.UnlockBits(maskData);
			image.UnlockBits(imgData);
		}
	}
}
