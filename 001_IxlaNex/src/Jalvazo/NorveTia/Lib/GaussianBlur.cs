/*
 * Blurs a bitmap with a separable integer kernel: a horizontal pass over cached per-channel int
 * arrays, then a vertical pass over its output, written into a new 32bpp ARGB bitmap. The kernel
 * and a weight-times-byte lookup table are rebuilt whenever the radius changes, so ProcessImage
 * only adds table entries and divides. BlurType selects one or both passes. Samples past an edge
 * repeat the edge pixel, and samples with zero weighted alpha are dropped from the colour divisor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Jalvazo.NorveTia.Lib {
	public class GaussianBlur {
		private int _radius = 1;
		private int[] _kernel;
		private int _kernelSum = 0;
		private int[,] _multable;

		private BlurType _blurType;

		public long t1 = 0;
		public long t2 = 0;
		public long t3 = 0;
		public long t4 = 0;

		public GaussianBlur() {
			PreCalculateSomeStuff();
		}

		public GaussianBlur(int radius) {
			_radius = radius;
			PreCalculateSomeStuff();
		}
		/// <summary>
		/// Weights grow quadratically toward the centre: radius 1 gives [1,4,1] (sum 6) and radius
		/// 2 gives [1,4,9,4,1] (sum 19); _multable[k,m] holds _kernel[k]*m for every byte value m.
		/// </summary>
		private void PreCalculateSomeStuff() {
			int range = _radius * 2 + 1;
			_kernel = new int[range];
			_multable = new int[range, 256];
			_kernelSum = 0;
			for (int x = 1; x <= _radius; x++) {
				int leftMatrix = _radius - x;
				int rightMatrix = _radius + x;
				_kernel[rightMatrix] = _kernel[leftMatrix] = (leftMatrix + 1) * (leftMatrix + 1);
				_kernelSum += _kernel[rightMatrix] + _kernel[leftMatrix];
				for (int m = 0; m < 256; m++) {
					_multable[leftMatrix, m] = _multable[rightMatrix, m] = _kernel[rightMatrix] * m;
				}
			}
			_kernel[_radius] = (_radius + 1) * (_radius + 1);
			_kernelSum += _kernel[_radius];
			for (int m = 0; m < 256; m++) {
				_multable[_radius, m] = _kernel[_radius] * m;
			}
		}
		/// <summary>
		/// The input is first copied to a new Bitmap, and the result is a new 32bpp ARGB bitmap of
		/// the same size.
		/// </summary>
		public unsafe Bitmap ProcessImage(Image inputImage) {
			Bitmap inputbmp = new Bitmap(inputImage); // Input
			Bitmap resultbmp = new Bitmap(inputImage.Width, inputImage.Height, PixelFormat.Format32bppArgb); // Result

			using (RawBitmap inputBitmap = new RawBitmap(inputbmp)) {
				using (RawBitmap resultBitmap = new RawBitmap(resultbmp)) {

					// Values used in tons of calculations
					int imgSize = inputBitmap.Width * inputBitmap.Height;
					int w = inputBitmap.Width;
					int h = inputBitmap.Height;

					// For caching values
					int[] r = new int[imgSize];
					int[] g = new int[imgSize];
					int[] b = new int[imgSize];
					int[] a = new int[imgSize];
					// For VerticalOnly the temporary arrays are the cached input arrays
					// themselves, since the horizontal pass that would fill them is skipped.
					int[] tmpr = _blurType == BlurType.VerticalOnly ? r : new int[imgSize];
					int[] tmpg = _blurType == BlurType.VerticalOnly ? g : new int[imgSize];
					int[] tmpb = _blurType == BlurType.VerticalOnly ? b : new int[imgSize];
					int[] tmpa = _blurType == BlurType.VerticalOnly ? a : new int[imgSize];

					// Cache values and position before calculating
					int gap = inputBitmap.GetOffset();
					int rowpointer = 0;
					byte* cPosAtPointer = inputBitmap.Begin;
					for (int yy = inputBitmap.Height; yy-- > 0; cPosAtPointer += gap) {
						for (int xx = inputBitmap.Width; xx-- > 0; rowpointer++) {
							r[rowpointer] = *cPosAtPointer; cPosAtPointer++;
							g[rowpointer] = *cPosAtPointer; cPosAtPointer++;
							b[rowpointer] = *cPosAtPointer; cPosAtPointer++;
							a[rowpointer] = *cPosAtPointer; cPosAtPointer++;
							// Colour of fully transparent pixels is zeroed so it cannot bleed into
							// neighbours.
							if (a[rowpointer] == 0) {
								r[rowpointer] = g[rowpointer] = b[rowpointer] = 0;
							}
						}
					}

					#region Horizontal - Left to Right
					int leftBorder;	//How far the matrix extend to the left
					int currentPos;
					int offsetX;

					int offset = 0;
					rowpointer = 0;
					int kl = _kernel.Length;
					if (_blurType != BlurType.VerticalOnly) {
						// Limit access if we only need to calculate vertical
						for (int yy = 0; yy < h; yy++) {
							for (int xx = 0; xx < w; xx++) {
								int rsum, gsum, bsum, asum;
								rsum = gsum = bsum = asum = 0;
								int nowritelast = 0;
								// offset is the index of the current row's first pixel; positions
								// left of it use that pixel, and positions past the row's last
								// pixel use the last pixel.
								leftBorder = rowpointer - _radius;
								int ks = _kernelSum;

								//Kernel
								for (int k = 0; k < kl; k++) {
									if (leftBorder < offset) {
										nowritelast = asum;
										rsum += _multable[k, r[offset]];
										gsum += _multable[k, g[offset]];
										bsum += _multable[k, b[offset]];
										asum += _multable[k, a[offset]];
										// An unchanged alpha sum means this sample's weighted
										// alpha is zero, so its weight leaves ks; e.g. with radius
										// 1 and a transparent left neighbour, colour is divided by
										// 6-1=5.
										if (asum == nowritelast) {
											ks -= _kernel[k];
										}
									} else if (leftBorder > offset + inputBitmap.Width - 1) {
										nowritelast = asum;
										offsetX = offset + inputBitmap.Width - 1;
										rsum += _multable[k, r[offsetX]];
										gsum += _multable[k, g[offsetX]];
										bsum += _multable[k, b[offsetX]];
										asum += _multable[k, a[offsetX]];
										if (asum == nowritelast) {
											ks -= _kernel[k];
										}
									} else {
										nowritelast = asum;
										rsum += _multable[k, r[leftBorder]];
										gsum += _multable[k, g[leftBorder]];
										bsum += _multable[k, b[leftBorder]];
										asum += _multable[k, a[leftBorder]];
										if (asum == nowritelast) {
											ks -= _kernel[k];
										}
									}
									leftBorder++;
								}

								//Cache the results
								if (ks != 0 && asum >= _kernelSum) {
									tmpr[rowpointer] = rsum / ks;
									tmpg[rowpointer] = gsum / ks;
									tmpb[rowpointer] = bsum / ks;
								}
								// Alpha is always divided by the full kernel sum, so transparent
								// neighbours lower it.
								tmpa[rowpointer] = asum / _kernelSum;
								if (_blurType == BlurType.HorizontalOnly) {
									// Write to result
									byte* resptr = resultBitmap[xx, yy];
									*resptr = (byte) tmpr[rowpointer]; resptr++;
									*resptr = (byte) tmpg[rowpointer]; resptr++;
									*resptr = (byte) tmpb[rowpointer]; resptr++;
									*resptr = (byte) tmpa[rowpointer];
								}
								rowpointer++;
							}
							offset += w;
						}
					}
					#endregion
					if (_blurType == BlurType.HorizontalOnly) {
						return resultbmp;
					}
					#region Vertical - Top down
					int yi;
					for (int yy = 0; yy < h; yy++) {
						// The vertical pass reads the horizontal results; rows above the image use
						// row 0 (index xx), and rows below use the last row (index imgSize - (w -
						// xx)).
						currentPos = yy - _radius;
						offset = currentPos * w;
						for (int xx = 0; xx < w; xx++) {
							int rsum, gsum, bsum, asum;
							rsum = gsum = bsum = asum = 0;
							int nowritelast = 0;
							leftBorder = offset + xx;
							yi = currentPos;
							int ks = _kernelSum;

							//Kernel
							for (int i = 0; i < kl; i++) {
								if (yi < 0) {
									nowritelast = asum;
									rsum += _multable[i, tmpr[xx]];
									gsum += _multable[i, tmpg[xx]];
									bsum += _multable[i, tmpb[xx]];
									asum += _multable[i, tmpa[xx]];
									if (asum == nowritelast) {
										ks -= _kernel[i];
									}
								} else if (yi > h - 1) {
									nowritelast = asum;
									int xxx = imgSize - (w - xx);
									rsum += _multable[i, tmpr[xxx]];
									gsum += _multable[i, tmpg[xxx]];
									bsum += _multable[i, tmpb[xxx]];
									asum += _multable[i, tmpa[xxx]];
									if (asum == nowritelast) {
										ks -= _kernel[i];
									}
								} else {
									nowritelast = asum;
									rsum += _multable[i, tmpr[leftBorder]];
									gsum += _multable[i, tmpg[leftBorder]];
									bsum += _multable[i, tmpb[leftBorder]];
									asum += _multable[i, tmpa[leftBorder]];
									if (asum == nowritelast) {
										ks -= _kernel[i];
									}
								}
								leftBorder += w;
								yi++;
							}
							byte * resptr = resultBitmap[xx, yy];
							// When every sample was transparent, ks is 0 and only the alpha byte
							// is written.
							if (ks != 0) {
								*(resptr) = (byte) (rsum / ks);
								*(resptr + 1) = (byte) (gsum / ks);
								*(resptr + 2) = (byte) (bsum / ks);
							}
							*(resptr + 3) = (byte) (asum / _kernelSum);
						}
					}
					#endregion
				}
			}
			return resultbmp;
		}
		/// <summary>
		/// Rejects values below 1 and rebuilds the kernel and lookup table immediately.
		/// </summary>
		public int Radius {
			set {
				if (value < 1) {
					throw new InvalidOperationException("Radius must be greater then 0");
				}
				_radius = value;
				PreCalculateSomeStuff();
			}
			get {
				return _radius;
			}
		}

		public BlurType BlurType {
			get {
				return _blurType;
			}
			set {
				_blurType = value;
			}
		}

	}
}
