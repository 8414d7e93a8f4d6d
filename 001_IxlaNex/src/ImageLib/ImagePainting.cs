/*
 * Brush routines that paint a colour dab into a 32bpp ARGB bitmap around (posx,posy). The Bitmap
 * overloads lock and unlock the image themselves. The Background overloads take BitmapData the
 * caller has already locked for writing, so many dabs can share one lock. Each clamps the dab's
 * bounding box to the image, then tests each pixel's alpha to decide whether to overwrite or
 * blend.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ImageLib
{
	public class ImagePainting
	{
		/// <summary>
		/// Fills only fully transparent pixels in the square of side width centred on (posx,posy).
		/// </summary>
		public static unsafe void BrushRect(Bitmap image, Color color, 
			float posx, float posy, float width)
		{
			int w = image.Width;
			int h = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,w,h), ImageLockMode.ReadWrite,
				PixelFormat.Format32bppArgb);	

			// Bounds are clamped to 0..size-1 before truncation. For example, posx=10 and width=4
			// give xx1=8 and xx2=12.
			int xx1 = (int)System.Math.Min(System.Math.Max(posx-width/2, 0), w-1);
			int yy1 = (int) System.Math.Min(System.Math.Max(posy-width/2, 0), h-1);
			int xx2 = (int)System.Math.Min(System.Math.Max(posx+width/2, 0), w-1);
			int yy2 = (int) System.Math.Min(System.Math.Max(posy+width/2, 0), h-1);
			int i = 0;
			int j = 0;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			byte a = color.A;


			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			// The upper bounds are exclusive, so the example covers columns 8..11.
			for(i=xx1;i<xx2;i++)
			{
				for(j=yy1;j<yy2;j++)
				{
					byte *p = pd + 4*i + j*stride;
					if(*(p+3)==0)
					{
						*p = b;		*(p+1) = g;	*(p+2) = r;	*(p+3) = a;
				}
				}
			}
			image.UnlockBits(data);
		}

		/// <summary>
		/// The caller must pass Format32bppArgb data locked with write access, plus its width and
		/// height. Pixels inside the circle whose alpha is below 255 are replaced outright.
		/// </summary>
		public static unsafe void BrushRectBackground(BitmapData data, int w, int h,
			Color color, 
			float posx, float posy, float width)
		{
			int xx1 = (int)System.Math.Min(System.Math.Max(posx-width/2, 0), w-1);
			int yy1 = (int) System.Math.Min(System.Math.Max(posy-width/2, 0), h-1);
			int xx2 = (int)System.Math.Min(System.Math.Max(posx+width/2, 0), w-1);
			int yy2 = (int) System.Math.Min(System.Math.Max(posy+width/2, 0), h-1);
			int i = 0;
			int j = 0;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			byte a = color.A;

			float halfwidth2 = width/2*(width/2); 

			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			for(i=xx1;i<xx2;i++)
			{
				for(j=yy1;j<yy2;j++)
				{
					if(((i-posx)*(i-posx)+(j-posy)*(j-posy)) < halfwidth2)
					{
						byte *p = pd + 4*i + j*stride;
						if(*(p+3)<255)
						{
							*p = b;		
							*(p+1) = g;	
							*(p+2) = r;	
							*(p+3) = a;
						}	
					}
				}
			}
		}


		/// <summary>
		/// Circular dab with a soft edge. Inside the hardness fraction of the squared radius, alpha
		/// is raised to color.A. Beyond it, alpha falls linearly to 0 at the rim. Alpha is never
		/// lowered, but the colour is written whenever the old alpha is below color.A.
		/// </summary>
		public static unsafe void Brush(Bitmap image, Color color, 
			float posx, float posy, float width, float hardness)
		{
			int w = image.Width;
			int h = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,w,h), ImageLockMode.ReadWrite,
				PixelFormat.Format32bppArgb);	

			int xx1 = (int)System.Math.Min(System.Math.Max(posx-width/2, 0), w-1);
			int yy1 = (int) System.Math.Min(System.Math.Max(posy-width/2, 0), h-1);
			int xx2 = (int)System.Math.Min(System.Math.Max(posx+width/2, 0), w-1);
			int yy2 = (int) System.Math.Min(System.Math.Max(posy+width/2, 0), h-1);
			int i = 0;
			int j = 0;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			byte alpha = color.A;
			byte oldAlpha = 0;

			float halfwidth2 = width/2*(width/2); 
			float l2 = 0;
			byte newAlpha = 0;

			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;

			float test =0;
			for(i=xx1;i<=xx2;i++)
			{
				for(j=yy1;j<=yy2;j++)
				{
					l2 = (i-posx)*(i-posx)+(j-posy)*(j-posy);
					if(l2<halfwidth2)
					{
						byte *p = pd + 4*i + j*stride;
						oldAlpha = *(p+3);
						if(oldAlpha < alpha)
						{
							*p = b;		
							*(p+1) = g;	
							*(p+2) = r;	
							// test is the squared distance as a fraction of the squared radius,
							// clamped to 0..1.
							test = l2/halfwidth2;
							test = test<0? 0: test;
							test = test>1? 1: test;

							if(test < hardness)
							{
								if(oldAlpha < alpha) *(p+3) = alpha; 
							}
							else
							{
								// For hardness 0.5, color.A 200 and test 0.75: 1-(0.25/0.5)=0.5,
								// so newAlpha is 100.
								test = 1-(test-hardness)/(1-hardness);
								newAlpha = (byte)(test*alpha);
								if(newAlpha > oldAlpha) *(p+3) = newAlpha;
							}
						}
					}
				}
			}
			image.UnlockBits(data);
		}


		/// <summary>
		/// Like Brush, but on caller-locked data. Partly transparent pixels are blended instead of
		/// overwritten.
		/// </summary>
		public static unsafe void BrushBackground(BitmapData data, int w, int h,
			Color color, 
			float posx, float posy, float width, float hardness)
		{
			int xx1 = (int)System.Math.Min(System.Math.Max(posx-width/2, 0), w-1);
			int yy1 = (int) System.Math.Min(System.Math.Max(posy-width/2, 0), h-1);
			int xx2 = (int)System.Math.Min(System.Math.Max(posx+width/2, 0), w-1);
			int yy2 = (int) System.Math.Min(System.Math.Max(posy+width/2, 0), h-1);
			int i = 0;
			int j = 0;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			byte alpha = color.A;
			byte oldAlpha = 0;

			float halfwidth2 = width/2*(width/2); 
			float l2 = 0;
			byte newAlpha = 0;

			int fr, fg, fb;
			float n1, n2;

			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;

			float test =0;
			for(i=xx1;i<=xx2;i++)
			{
				for(j=yy1;j<=yy2;j++)
				{
					l2 = (i-posx)*(i-posx)+(j-posy)*(j-posy);
					if(l2<halfwidth2)
					{
						byte *p = pd + 4*i + j*stride;
						oldAlpha = *(p+3);

						// Only pixels with alpha strictly between 0 and 255 take the blend path.
						// Alpha 0 falls through to the plain overwrite below.
						if(oldAlpha > 0 && oldAlpha < 255)
						{
							int newA = 0;

							test = l2/halfwidth2;
							test = test<0? 0: test;
							test = test>1? 1: test;

							if(test < hardness)
							{
								if(oldAlpha < alpha) newA = alpha;
							}
							else
							{
								test = 1-(test-hardness)/(1-hardness);
								newAlpha = (byte)(test*alpha);
								if(newAlpha > oldAlpha) newA = newAlpha;
							}

							// Each channel keeps the old value weighted by 1-newA/255 and adds the
							// brush colour weighted by 1-oldAlpha/255. With oldAlpha 100 and newA
							// 200, the weights are about 0.22 and 0.61, and the alpha sum of 300
							// clamps to 255.
							n1 = 1-(float)(newA)/255;
							n2 = 1-(float)oldAlpha/255;
							fr = (int) ((*p)*n1 + n2*b);
							fg = (int) (*(p+1)*n1 + n2*g);
							fb = (int) (*(p+2)*n1 + n2*r);
							// The alpha sum is clamped to 255 before the byte cast.
							newA  = (*(p+3)) + newA; 
							newA = newA > 255? 255: newA;
							fr = fr > 255? 255: fr; 
							fg = fg > 255? 255: fg; 
							fb = fb > 255? 255: fb; 
							*p = (byte) fr;		
							*(p+1) = (byte) fg;	
							*(p+2) = (byte) fb;	
							*(p+3) = (byte) newA; 
						}
						else if(oldAlpha < alpha)
						{
							*p = b;		
							*(p+1) = g;	
							*(p+2) = r;	
							test = l2/halfwidth2;
							test = test<0? 0: test;
							test = test>1? 1: test;

							if(test < hardness)
							{
								if(oldAlpha < alpha) *(p+3) = alpha; 
							}
							else
							{
								test = 1-(test-hardness)/(1-hardness);
								newAlpha = (byte)(test*alpha);
								if(newAlpha > oldAlpha) *(p+3) = newAlpha;
							}
						}
					}
				}
			}
		}
	}

}
