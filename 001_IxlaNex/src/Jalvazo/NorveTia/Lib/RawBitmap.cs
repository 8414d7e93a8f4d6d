using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace Jalvazo.NorveTia.Lib
{
    /// <summary>
    /// A little sample lib, for raw bitmap operation.
    /// It is only a little demo for bitmap processing,
    /// and has not any optimization.
    /// </summary>
    [CLSCompliant(false)]
    public unsafe class RawBitmap : IDisposable
    {
        Bitmap _originBitmap;
        BitmapData _bitmapData;
        Byte* _begin;

        /// <summary>
        /// Initialize an instance.
        /// </summary>
        /// <param name="originBitmap">The originBitmap.</param>
        public RawBitmap(Bitmap originBitmap)
        {
            _originBitmap = originBitmap;
            // The lock always converts to 32-bit ARGB, whatever the source format, so the 4-byte
            // pixel arithmetic below holds. The lock stays held until Dispose.
            _bitmapData = _originBitmap.LockBits(new Rectangle(0, 0, _originBitmap.Width, _originBitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            _begin = (Byte*)_bitmapData.Scan0;
        }

        /// <summary>
        /// Implement the IDispose interface.
        /// </summary>
        public void Dispose()
        {
            // Pointers from Begin and the indexers must not be used after this call.
            _originBitmap.UnlockBits(_bitmapData);
        }

        /// <summary>
        /// Gets the begin address of this bitmap.
        /// </summary>
        public Byte* Begin
        {
            get
            {
                return _begin;
            }
        }

        /// <summary>
        /// Gets the ARGB data of the specific pixel.
        /// </summary>
        /// <param name="x">Horizontal position of the pixel.</param>
        /// <param name="y">Verical position of the pixel.</param>
        /// <returns>The ARGB color of the specific ponit.</returns>
        public Byte* this[Int32 x, Int32 y]
        {
            get
            {
                // Row start is y * Stride, not y * Width * 4, because each row may end in padding;
                // e.g. width 3 gives 12 pixel bytes, but Stride can be larger. The Int64 casts
                // keep the product from overflowing Int32 on large images. No bounds check is
                // made.
                return (Byte*)(_begin + (Int64)y * _bitmapData.Stride + (Int64)x * 4);
            }
        }

        /// <summary>
        /// Gets the data of the B, G, R, A or A, R, G, B, with offset.
        /// </summary>
        /// <param name="x">Horizontal position of the pixel.</param>
        /// <param name="y">Verical position of the pixel.</param>
        /// <param name="offset">The offset, 0 for B, 1 for G, 2 for R, 3 for A</param>
        public Byte* this[Int32 x, Int32 y, Int32 offset]
        {
            get
            {
                // Format32bppArgb stores each pixel in memory as B, G, R, A, so offset 0..3 picks
                // one channel. Any other offset reaches into a neighbouring pixel or past the row.
                return (Byte*)(_begin + (Int64)y * _bitmapData.Stride + (Int64)x * 4 + offset);
            }
        }

        /// <summary>
        /// Gets the stride of the bitmap, stride means the byte
        /// numbers to be skip when move from one row to next.
        /// </summary>
        public Int32 Stride
        {
            get { return _bitmapData.Stride; }
        }

        /// <summary>
        /// Gets the width of the bitmap.
        /// </summary>
        public Int32 Width
        {
            get { return _bitmapData.Width; }
        }

        /// <summary>
        /// Gets the height of the bitmap.
        /// </summary>
        public Int32 Height
        {
            get { return _bitmapData.Height; }
        }

        /// <summary>
        /// Get the Stride - bytes of the pixels in one row.
        /// </summary>
        public Int32 GetOffset()
        {
            // Padding bytes at the end of each row. For example, a Stride of 16 with width 3 gives
            // 16 - 12 = 4 bytes to skip after the last pixel.
            return _bitmapData.Stride - _bitmapData.Width * 4;
        }

        /// <summary>
        /// Gets the source bitmap.
        /// </summary>
        public Bitmap OriginBitmap
        {
            get { return _originBitmap; }
        }
    }
}
