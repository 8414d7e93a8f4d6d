/*
 * Geometry and alpha-scanning helpers for bitmaps. SourcePoint and GetKoeff fit a bilinear map a0
 * + a1·x + a2·y + a3·x·y from four corner points by solving two 4×4 systems with GaussElimination,
 * then evaluate it at a point. The pixel scanners lock the whole bitmap as 32bpp ARGB. They read
 * bytes in B, G, R, A order and unlock before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using SvenLib;

namespace ImageLib
{
	public class ImageMath
	{
		/// <summary>
		/// Used by NormalAtPixel as both components of a diagonal direction.
		/// </summary>
		private static float SQRT2 = (float) System.Math.Sqrt(2);

		/// <summary>
		/// Builds the bilinear map that sends destPoints[0..3] to (0,0), (w,0), (0,h) and (w,h),
		/// then returns where p lands. If destPoints are exactly those four image corners, the map
		/// is the identity, so p comes back unchanged.
		/// </summary>
		public static PointF SourcePoint(PointF p, PointF[] destPoints, int imageWidth, int imageHeight)
		{
			float[,] mat = new float[4,4];
			for(int i=0;i<4;i++) 
			{
				mat[i,0] = 1; mat[i,1] = destPoints[i].X;
				mat[i,2] = destPoints[i].Y;
				mat[i,3] = destPoints[i].X*destPoints[i].Y;		
			}
			// GaussElimination overwrites its matrix and right-hand side, so each of the two
			// solves needs its own copy of the coefficients and a fresh b array.
			float[,] mat1 = (float[,]) mat.Clone();
			float[] b;
			float[] r1, r2;
			b = new float[4] {0,imageWidth,0,imageWidth};
			r1 = GaussElimination(mat1, b);

			b = new float[4] {0,0,imageHeight,imageHeight};
			r2 = GaussElimination(mat, b);

			float ksiX = r1[0] + r1[1]*p.X + r1[2]*p.Y 
				+ r1[3]*p.X*p.Y;	
			float ksiY = r2[0] + r2[1]*p.X + r2[2]*p.Y 
				+ r2[3]*p.X*p.Y;
			return new PointF(ksiX,ksiY);
		}

		/// <summary>
		/// Same fit as SourcePoint, but onto the unit square. fx and fy come out in 0..1 for a
		/// point on the quad's corners or edges, e.g. psx[3], psy[3] gives (1,1).
		/// </summary>
		public static void GetKoeff(float px, float py, 
			float[] psx, float[] psy,
			out float fx, out float fy)
		{
			float[,] mat = new float[4,4];
			for(int i=0;i<4;i++) 
			{
				mat[i,0] = 1; mat[i,1] = psx[i];
				mat[i,2] = psy[i];
				mat[i,3] = psx[i]*psy[i];		
			}
			float[,] mat1 = (float[,]) mat.Clone();
			float[] b;
			float[] r1, r2;
			b = new float[4] {0,1,0,1};
			r1 = GaussElimination(mat1, b);

			b = new float[4] {0,0,1,1};
			r2 = GaussElimination(mat, b);

			fx = r1[0] + r1[1]*px + r1[2]*py 
				+ r1[3]*px*py;	
			fy = r2[0] + r2[1]*px + r2[2]*py 
				+ r2[3]*px*py;
		}

		/// <summary>
		/// LU elimination without pivoting, done in place. A zero or tiny pivot makes the float
		/// divisions give infinities or NaN rather than throwing.
		/// </summary>
		public static float[]  GaussElimination(float[,] mat, float[] b )
		{
			int N = mat.GetLength(0);
			//  Eliminate
			for (int i=0; i<N-1; i++) 
			{
				//  Scale and eliminate
				for (int k=i+1; k<N; k++) 
				{
					// Each multiplier is stored in the lower triangle so the downward sweep can
					// replay the same row operations on b.
					mat[k,i] = mat[k,i]/mat[i,i];
					for (int j=i+1; j<N; j++)
						mat[k,j] -= mat[k,i]*mat[i,j];
				}
			}

			// downward sweep

			for (int i=0; i<N-1; i++) 
			{
				for (int k=i+1; k<N; k++)
					b[k] -= mat[k,i]*b[i];
			}

			//  Back substitute
			float[] x =  new float[N];
			for (int k=N-1; k>=0; k--) 
			{
				x[k] = b[k];
				for (int j=k+1; j<N; j++)
					x[k] -= mat[k,j]*x[j];
				x[k] /= mat[k,k];
			}
			return x;
		}


		/// <summary>
		/// Returns the distance from (dx,dy) to the nearest pixel whose alpha is at least 6 and
		/// whose R, G or B differs from ignoreColor by at least 6. It returns float.MaxValue when
		/// no pixel qualifies.
		/// </summary>
		public static unsafe float ClosestPixelDistance(Bitmap image, float dx, float dy, Color ignoreColor)
		{
			int criteria = 6;
			float minDist = float.MaxValue;
			float dist;

			int width = image.Width;
			int height = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,width,height), ImageLockMode.ReadOnly,
				PixelFormat.Format32bppArgb);	

			byte rb = ignoreColor.R;
			byte gb = ignoreColor.G;
			byte bb = ignoreColor.B;

			int a; int b; int c;
			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			for(int i=0;i<width;i++) for(int j=0;j<height;j++)
			{
				byte *p = pd + 4*i + j*stride;
				if((*(p+3)) >= criteria)
				{
					c = bb - (*p);  if(c<0) c = -c;
					b = gb - (*(p+1));	if(b<0) b = -b;
					a = rb - (*(p+2));	if(a<0) a = -a;

					if((*(p+3))!=0)
						if(c >= criteria || b >= criteria || a >= criteria)
						{
							dist = (dx-i)*(dx-i)+(dy-j)*(dy-j);
							if(dist < minDist)
							{
								minDist = dist;
							}
						}
				}
			}

			image.UnlockBits(data);			

			// Skips the square root so the "none found" sentinel is returned unchanged.
			if(minDist == float.MaxValue) return float.MaxValue;

			return Vecmath.Sqrt(minDist);
		}


		/// <summary>
		/// Same test as ClosestPixelDistance but returns the pixel's coordinates. Both are NaN if
		/// nothing qualifies. Only columns below width-1 and rows below height-1 are scanned.
		/// </summary>
		public static unsafe PointF ClosestPixel(Bitmap image, float dx, float dy, Color ignoreColor)
		{
			int criteria = 6;
			float minDist = float.MaxValue;
			float minX = float.NaN, minY=float.NaN;
			float dist;

			int width = image.Width;
			int height = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,width,height), ImageLockMode.ReadOnly,
				PixelFormat.Format32bppArgb);	

			byte rb = ignoreColor.R;
			byte gb = ignoreColor.G;
			byte bb = ignoreColor.B;

			int a; int b; int c;
			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			for(int i=0;i<width-1;i++) for(int j=0;j<height-1;j++)
			{
				byte *p = pd + 4*i + j*stride;
				if((*(p+3)) >= criteria)
				{
					c = bb - (*p);  if(c<0) c = -c;
					b = gb - (*(p+1));	if(b<0) b = -b;
					a = rb - (*(p+2));	if(a<0) a = -a;

					if((*(p+3))!=0)
						if(c >= criteria || b >= criteria || a >= criteria)
						{
							dist = (dx-i)*(dx-i)+(dy-j)*(dy-j);
							if(dist < minDist)
							{
								minDist = dist;
								minX = i;
								minY = j;
							}
						}
				}
			}

			image.UnlockBits(data);			

			return new PointF(minX, minY);
		}
	

		/// <summary>
		/// Reads the alphas of the four edge neighbours of (dx,dy) and returns a direction chosen
		/// from which of them are non-zero. Three set neighbours give an axis direction and two
		/// give a diagonal. On the image border the neighbourhood stays all zero, giving (0,0).
		/// </summary>
		public static unsafe PointF NormalAtPixel(Bitmap image, float dx, float dy)
		{
			int width = image.Width;
			int height = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,width,height), ImageLockMode.ReadOnly,
				PixelFormat.Format32bppArgb);	

			int i,j;
			byte[,] part = new byte[3,3];
			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			int px = (int) dx;
			int py = (int) dy;
			if(px >= 1 && px < width-1 && py>=1 && py < height-1)
			{
				for(i=0;i<3;i++)
				for(j=0;j<3;j++)
						part[i, j] = *(pd + 4*(px-1+i) + (py-1+j)*stride + 3);
			}

			image.UnlockBits(data);


			bool b00 = part[1,0]!=0;
			bool b01 = part[0,1]!=0;
			bool b10 = part[2,1]!=0;
			bool b11 = part[1,2]!=0;

			if(b00 && b01 && b10) return new PointF(0,1);
			if(b00 && b01 && b11) return new PointF(1,0);
			if(b01 && b11 && b10) return new PointF(0,-1);
			if(b10 && b11 && b00) return new PointF(-1,0);

			float SQRT2 = ImageMath.SQRT2;
			if(b00 && b01) return new PointF(SQRT2, SQRT2);
			if(b01 && b11) return new PointF(SQRT2, -SQRT2);
			if(b11 && b10) return new PointF(-SQRT2, -SQRT2);
			if(b10 && b00) return new PointF(-SQRT2, SQRT2);

			return new PointF(0,0);
		}


		public static unsafe bool IsTransparent(Bitmap image)
		{
			int width = image.Width;
			int height = image.Height;
			BitmapData data = image.LockBits(new Rectangle(0,0,width,height), ImageLockMode.ReadOnly,
				PixelFormat.Format32bppArgb);	

			bool transparent = true;
			byte *pd=  (byte*) data.Scan0.ToPointer();
			int stride = data.Stride;
			// The break leaves only the row loop. The outer condition on transparent ends the
			// column loop.
			for(int i=0;i<width && transparent;i++) for(int j=0;j<height;j++)
			{
				byte *p = pd + 4*i + j*stride;
				if((*(p+3)) > 0)
				{
					transparent = false;
					break;
				}
			}

			image.UnlockBits(data);			

			return transparent;
		}
	}
}
