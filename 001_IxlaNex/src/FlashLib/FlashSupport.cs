/*
 * Converts drawing data into the forms used when writing SWF content. A bitmap becomes
 * zlib-compressed, alpha-premultiplied ARGB bytes. A GDI+ Matrix or a set of transform parts
 * becomes scale, rotate/skew and translate fields with presence flags and bit counts. Rectangles
 * become integer bounds scaled by 20, each with a bit count picked from their magnitude. Each
 * conversion stands alone and keeps no shared state beyond the fields of its own instance.
 */
using System;

using System.IO;

using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.Xml.Serialization;

using System.Drawing.Drawing2D;

namespace FlashLib
{
    public class PngSupport
    {
        /// <summary>
        /// Locks the image as 32bpp ARGB, which GDI+ lays out in memory as B, G, R, A bytes, so the
        /// stride is exactly Width*4.
        /// </summary>
        public static byte[] GetZLibBitmapData(Bitmap image)
        {
            BitmapData imageData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);

            int size = image.Width * image.Height * 4;

            byte[] buffer = new byte[size];

            Marshal.Copy(imageData.Scan0, buffer, 0, size);

            image.UnlockBits(imageData);

            byte b, g, r, a;

            // Reorders each pixel to A, R, G, B and multiplies each colour by alpha/255; for
            // example r=200 with a=128 becomes (byte)(25600/255.0)=100, and a=0 makes the pixel
            // all zero.
            for (int i = 0; i < size; i = i + 4)
            {
                b = buffer[i];
                g = buffer[i + 1];
                r = buffer[i + 2];
                a = buffer[i + 3];

                buffer[i] = a;
                buffer[i + 1] = (Byte)((r * a) / 255.0f);
                buffer[i + 2] = (Byte)((g * a) / 255.0f);
                buffer[i + 3] = (Byte)((b * a) / 255.0f);

            }

            MemoryStream ds = new MemoryStream();

            // Compresses at level 9; the Deflater is built without the nowrap flag, so the output
            // carries a zlib header and checksum.
            DeflaterOutputStream deflater = new DeflaterOutputStream(ds, new Deflater(9));

            deflater.Write(buffer, 0, size);
            // Close finishes the deflate stream so all compressed bytes reach ds; ToArray still
            // works on the closed MemoryStream.
            deflater.Close();

            byte[] bufferZ = ds.ToArray();

            return bufferZ;
        }
    }

    public class SwfMatrix
    {
        public bool HasScale;	// 1 = Scaling bits are present. 0 = No scaling bits.
        public int ScaleBits;	// if HasScale = 1 {UB[5] ScaleBits;} // Bit count fo ScaleX and ScaleY
        public float ScaleX;	// if HasScale = 1 {Bits[ScaleBits] ScaleX}
        public float ScaleY;	// if HasScale = 1 {Bits[ScaleBits] ScaleY}

        public bool HasRotate;	// Has rotate? 1 = contains rotate and skew values
        public int RotateBits;	// if HasRotate = 1 {UB[5] RotateBits;} // Bit count for RotateSkew0 and RotateSkew1
        public float RotateSkew0;	// if HasRotate = 1 {Bits[RotateBits] RotateSkew0;}
        public float RotateSkew1;	// if HasRotate = 1 {Bits[RotateBits] RotateSkew1;}

        //   Always present
        public int TranslateBits;	// UB[5] TranslateBits;	// Bit count for TranslateX and TranslateY
        public int TranslateX;	// Bits[TranslateBits] TranslateX;
        public int TranslateY;	// Bits[TranslateBits] TranslateY;

        /// <summary>
        /// A new Matrix is the identity, so Translate places TranslateX/TranslateY into elements 4
        /// and 5 as stored. Skew and scale are written into the copy returned by Elements only when
        /// their flags are set; otherwise those elements keep the identity values 1, 0, 0, 1.
        /// </summary>
        public Matrix ToDrawing2DMatrix()
        {
            Matrix to = new Matrix();

            to.Translate(TranslateX, TranslateY);

            float[] elements = to.Elements;

            if (HasRotate)
            {
                elements[1] = RotateSkew0;
                elements[2] = RotateSkew1;
            }
            if (HasScale)
            {
                elements[0] = ScaleX;
                elements[3] = ScaleY;
            }

            // The temporary is released because the result is rebuilt from the edited element
            // array.
            to.Dispose();
            return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }

        public SwfMatrix()
        { 
        }

        public SwfMatrix(Matrix matrix)
        {
            ScaleX = matrix.Elements[0];
            ScaleY = matrix.Elements[3];
            ScaleBits = 24;

            // Values within 0.0001 of 1 are snapped to 1, so 1.00005 counts as no scale; HasScale
            // stays false only when both axes end up at 1.
            if (Math.Abs(ScaleX - 1.0f) < 0.0001f)
            {
                ScaleX = 1.0f;
            }

            if (Math.Abs(ScaleY - 1.0f) < 0.0001f)
            {
                ScaleY = 1.0f;
            }
            
            if(ScaleX == 1.0f && ScaleY == 1.0f)
            {
                HasScale = false;
            }
            else 
            {
                HasScale = true;
            }
            
            

            RotateSkew0 = matrix.Elements[1];
            RotateSkew1 = matrix.Elements[2];
            RotateBits = 24;

            // Skews with magnitude under 0.0001 are snapped to 0, and HasRotate is false only when
            // both end up 0.
            if (Math.Abs(RotateSkew0) < 0.0001f)
            {
                RotateSkew0 = 0;
            }

            if (Math.Abs(RotateSkew1) < 0.0001f)
            {
                RotateSkew1 = 0;
            }

            if (RotateSkew0 == 0 && RotateSkew1 == 0)
            {
                HasRotate = false;
            }
            else
            {
                HasRotate = true;
            }

            // Offsets are multiplied by 20 and truncated toward zero: 3.77 becomes 75, and -3.77
            // becomes -75.
            TranslateX = (int)(matrix.Elements[4] * 20);
            TranslateY = (int)(matrix.Elements[5] * 20);
            TranslateBits = 24;
        }

        /// <summary>
        /// GDI+ Matrix operations prepend by default, so points are sheared first, then scaled,
        /// rotated and translated.
        /// </summary>
        public SwfMatrix(PointF translate, float rotate, PointF scale, PointF shear)
        {
            Matrix matrix = new Matrix();
            matrix.Translate(translate.X, translate.Y);
            matrix.Rotate(rotate);
            matrix.Scale(scale.X, scale.Y);
            matrix.Shear(shear.X, shear.Y);

            ScaleX = matrix.Elements[0];
            ScaleY = matrix.Elements[3];
            ScaleBits = 32;
            // Unlike the Matrix constructor, exact comparison is used here, so any non-zero skew,
            // however small, sets HasRotate.
            if (ScaleX == 1.0f && ScaleY == 1.0f)
            {
                HasScale = false;
            }
            else
            {
                HasScale = true;
            }

            RotateBits = 32;
            RotateSkew0 = matrix.Elements[1];
            RotateSkew1 = matrix.Elements[2];
            if (RotateSkew0 == 0 && RotateSkew1 == 0)
            {
                HasRotate = false;
            }
            else
            {
                HasRotate = true;
            }

            TranslateX = (int)(matrix.Elements[4] * 20);
            TranslateY = (int)(matrix.Elements[5] * 20);
            TranslateBits = 24;
        }
    }

    public struct Rect
    {
        public int Bits;
        public int XMin;
        public int XMax;
        public int YMin;
        public int YMax;

        private void SetBitsSize()
        {
            // Picks 24 bits when any bound's magnitude is 8191 or more, and 14 bits otherwise; for
            // example XMax=8191 gives 24 and XMax=8190 gives 14.
            if (Math.Abs(XMin) >= 8191 || Math.Abs(XMax) >= 8191 || Math.Abs(YMin) >= 8191 || Math.Abs(YMax) >= 8191)
            {
                Bits = 24;
            }
            else
            {
                Bits = 14;
            }

        }

        public RectangleF ToRectangleF()
        {
            // Divides by 20 and turns the max bounds into width and height: XMin=100 and XMax=500
            // give X=5 and Width=20.
            return new RectangleF(this.XMin / 20f, this.YMin / 20f, (this.XMax - this.XMin) / 20f, (this.YMax - this.YMin) / 20f);
        }

        public Rect(Pen pen, RectangleF rectangle)
        {
            // The cast applies before multiplying by 20, so fractions are dropped first: X=10.6
            // with pen width 1 gives (int)9.6=9, then 180. The max sides are extended by twice the
            // pen width.
            XMin = (int)(rectangle.X - pen.Width) * 20;
            XMax = (int)(rectangle.X + rectangle.Width + 2.0f * pen.Width) * 20;
            YMin = (int)(rectangle.Y - pen.Width) * 20;
            YMax = (int)(rectangle.Y + rectangle.Height + 2.0f * pen.Width) * 20;

            Bits = 0;
            SetBitsSize();
        }

        public Rect(float width, float height)
        {
            XMin = 0;
            YMin = 0;
            // The cast binds to width alone, so 12.7 becomes 12 and then 240.
            XMax = (int)width * 20;
            YMax = (int)height * 20;
            Bits = 0;
            SetBitsSize();
        }

        public Rect(RectangleF rect)
        {
            XMin = (int)(rect.X * 20);
            YMin = (int)(rect.Y * 20);
            // Width and height are scaled and truncated on their own, then added to the scaled
            // minimum.
            XMax = (int)(rect.Width * 20) + XMin;
            YMax = (int)(rect.Height * 20) + YMin;
            Bits = 0;
            SetBitsSize();
        }

        /// <summary>
        /// Arguments run X min, X max, then Y min, Y max, unlike RectangleF's x, y, width, height.
        /// </summary>
        public Rect(float minX, float maxX, float minY, float maxY)
        {
            this.XMin = (int)(minX * 20);
            this.XMax = (int)(maxX * 20);
            this.YMin = (int)(minY * 20);
            this.YMax = (int)(maxY * 20);
            this.Bits = 0;

            SetBitsSize();
        }
    }
}
