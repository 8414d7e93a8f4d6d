/*
 * Holds a Bitmap at a float position so it can be drawn, hit-tested against its opaque pixels and
 * written to a binary stream as PNG bytes followed by the position. The bitmap alone sets the
 * size, so only the position can be changed, through X, Y or Rectangle. Those three setters raise
 * PropertyChanged only when the value changes, while the Image setter raises it on every
 * assignment. The transparency flag is computed on first read and kept until Image is replaced.
 * Save and Read must keep the same field order.
 */
#region Using Directives
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

using ExpressionLib;
#endregion

namespace IxlaNex
{
	public class ImageElement : IElementTestHit, I2DDraw, IOptimizable, IStreamSave, IRectangle, ICompability, IImage, IVariable
	{
		#region member variables 

		private string    m_name;
		private Bitmap    m_image          = null;
		private float     m_x              = 0;
		private float     m_y              = 0;
	    private bool      m_isTransparent  = false;
	    /// <summary>
	    /// Marks whether m_isTransparent holds a computed result; false means the next
	    /// IsTransparent read scans the pixels.
	    /// </summary>
	    private bool      m_isTransparentSet  = false;

	    #endregion

	    #region constructing

	    public ImageElement()
		{
		}

		~ImageElement()
		{
			m_image = null;
		}

	    #endregion 

	    #region I2DDraw interface - Read/Write

	    #region X

	    public float X
		{
			get
			{
				return m_x;
			}
			set
			{
				// Equal values are ignored, so listeners get no event when the assignment changes
				// nothing.
				if (value != m_x)
				{
					m_x = value;
					RaiseMyPropertyChange("X");
				}
			}
		}

	    #endregion

	    #region Y

	    public float Y
		{
			get
			{
				return m_y;
			}
			set
			{
				if (value != m_y)
				{
					m_y = value;
					RaiseMyPropertyChange("Y");
				}
			}
		}

	    #endregion

	    #endregion

	    #region Width, Height, IsTransparent [RO]

	    public float Width
		{
			get
			{
				// Without an image the element reports a zero size instead of failing.
				if(m_image == null)
					return 0;
				return m_image.Width;
			}
		}

	    public float Height
		{
			get
			{
				if(m_image == null)
					return 0;
				return m_image.Height;
			}
		}

	    [Browsable(false)]
	    public bool IsTransparent
	    {
	        get
	        {
	            // Scans only once per image, and later reads return the cached flag.
	            if (!m_isTransparentSet && m_image != null)
	            {
	                unsafe
	                {
	                    int width = m_image.Width;
	                    int height = m_image.Height;
	                    // Locking as Format32bppArgb gives four bytes per pixel whatever format
	                    // the bitmap is stored in, laid out in memory as blue, green, red, then
	                    // alpha.
	                    System.Drawing.Imaging.BitmapData bitmapData = m_image.LockBits(new Rectangle(0, 0,width, height),System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
	                    // Stride is the byte length of one row including padding, so row y starts
	                    // at Scan0 + Stride * y.
	                    int step = bitmapData.Stride;
	                    bool hasAlpha = false;
	                    int x;
	                    int y;
	                    byte* pixel;
	                    byte* ptr = (byte*)(bitmapData.Scan0.ToPointer());
	                    for (y = 0; y < height; ++y)
	                    {
	                        x = 0;
	                        // The +3 offset points at the alpha byte of the first pixel in row y;
	                        // for example, with Stride 400, row 2 starts at byte 800 and its first
	                        // alpha is byte 803.
	                        pixel = ptr + (4 * x) + (step * y) + 3;
	                        for (; x < width; ++x)
	                        {
	                            // Any alpha below 255 means the image is at least partly
	                            // transparent.
	                            if (*pixel != 255)
	                            {
	                                hasAlpha = true;
	                                break;
	                            }
	                            pixel += 4;
	                        }
	                    }
	                    // The bits must be unlocked before the bitmap can be drawn or locked
	                    // again.
	                    m_image.UnlockBits(bitmapData);
	                    m_isTransparent = hasAlpha;
	                    m_isTransparentSet = true;

	                }
	            }




	            return m_isTransparent;
	        }
	    }

	    #endregion

	    #region Image [RW]

	    [TypeConverter(typeof(ImageConverter))]
		[Editor(typeof(ImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Bitmap Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = null;
			    // Clears the cached transparency flag so that it is computed again for the new
			    // bitmap.
			    m_isTransparentSet = false;
				m_image = value;
				RaiseMyPropertyChange("Image");
			}
		}

	    #endregion

	    #region IVariable Members

	    public IVariable Copy()
	    {
	        ImageElement c = new ImageElement();
	        if (m_image != null)
	        {
	            // Assigns the same Bitmap reference, so the copy and the original share one bitmap
	            // object. The cached transparency result is carried over so the copy does not scan
	            // again.
	            c.Image = m_image;
	            c.m_isTransparent = m_isTransparent;
	            c.m_isTransparentSet = m_isTransparentSet;
	        }
	        c.m_x = m_x;
	        c.m_y = m_y;
	        c.m_name = m_name;
	        return c;
	    }

	    public void CopyFrom(IVariable variable)
	    {
	        // Throws InvalidCastException if the variable is not an ImageElement. Going through
	        // the property setters raises an Image event and also X and Y events when the position
	        // differs.
	        ImageElement im = (ImageElement)variable;
	        this.Image = im.m_image;
	        this.m_isTransparent = im.m_isTransparent;
	        this.m_isTransparentSet = im.m_isTransparentSet;
	        this.X = im.m_x;
	        this.Y = im.m_y;
	    }

	    #endregion

	    #region Functions: TestHit, Draw

	    public bool TestHit(float x, float y, ref bool exitTest)
		{
			if(m_image == null)
				return false;

			// The point must fall inside the bitmap placed with its top-left corner at (m_x, m_y),
			// and the right and bottom edges are excluded.
			if( x >= m_x && y >= m_y && 
				(x - m_x) < m_image.Width && 
				(y - m_y) < m_image.Height)
			{
				// Only pixels with alpha above 50 count as hits; for example, with the image at
				// (10, 10), the point (15, 12) reads pixel (5, 2).
				if(m_image.GetPixel((int)(x-m_x), (int)(y-m_y)).A > 50)
					return true;
			}
			return false;
		}

		public void Draw(IGraphics r, IDrawOperation op)
		{
			if(m_image != null)
				r.DrawImage(op, m_image, m_x, m_y);
		}

	    #endregion 

	    #region PropertyChanged

	    public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;

	    private void RaiseMyPropertyChange(string propertyName)
	    {
	        // Copying the delegate to a local means a handler that unsubscribes after the null
	        // check cannot cause a null call.
	        ExpressionLib.PropertyChangedEventHandler handler = PropertyChanged;
	        if (handler != null)
	            handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
	    }

	    #endregion

	    #region IOptimizable Members

	    [Browsable(false)]
	    public PropertyDependicy[] PropertyDependices
	    {
	        get
	        {
	            // Pairs Rectangle with X and Y in both directions, because the X and Y setters
	            // raise only their own names and the Rectangle setter raises only "Rectangle".
	            return new PropertyDependicy[] {
	                new PropertyDependicy("Rectangle",  "X" ),
	                new PropertyDependicy("Rectangle",  "Y" ),                    
	                new PropertyDependicy("X", "Rectangle"),
	                new PropertyDependicy("Y", "Rectangle"),
	            };
	        }
	    }

	    #endregion

	    #region Streaming - Save(,) and Read(,)

	    public void Save(object sender, BinaryWriter w)
		{
			// Layout: an Int32 byte count, that many PNG bytes, then X and Y as floats. A count of
			// 0 marks that there is no image.
			if(m_image != null)
			{
				MemoryStream  memoryStream = new MemoryStream();

				m_image.Save(memoryStream, ImageFormat.Png);
				int end = (int)memoryStream.Length;

				w.Write(end);
				w.Write(memoryStream.ToArray(), 0, end);
				memoryStream.Close();
			}
			else
			{
				w.Write( (int) 0);
			}

			w.Write(m_x);
			w.Write(m_y);
		}

		public void Read(object sender, System.IO.BinaryReader r)
		{
			// Reads the fields in the order Save writes them. The fields are set directly, so no
			// PropertyChanged is raised.
			int pngSize = r.ReadInt32();

			if(pngSize > 0)
			{
				byte[] imagedata      = r.ReadBytes(pngSize);
				MemoryStream  memoryStream = new MemoryStream(imagedata);
				// The memory stream is left open, because a Bitmap built from a stream needs it
				// for as long as the bitmap lives.
				m_image = new Bitmap(memoryStream);
			}
			else
				m_image = null;

			m_x = r.ReadSingle();
			m_y = r.ReadSingle();
		}

	    #endregion 

	    #region IRectangle Members

	    [TypeConverter(typeof(RectangleFConverter))]
	    public RectangleF Rectangle
	    {
	        get
	        {
                // Width and height come from the bitmap and are zero when there is none.
                float m_x1 = 0;
                float m_y1 = 0;
                if (m_image != null)
                    m_x1 = m_image.Width;
                if (m_image != null)
                    m_y1 = m_image.Height;

                return new RectangleF(m_x, m_y, m_x1, m_y1);
	        }
	        set
	        {
	            // Only the position of the value is used, and its width and height are ignored
	            // because the bitmap sets the size.
	            if (m_x != value.X || m_y != value.Y)
	            {
	                m_x = value.X;
	                m_y = value.Y;
	                RaiseMyPropertyChange("Rectangle");
	            }
	        }
	    }

	    #endregion

        #region ICompability Members

        [Browsable(false)]
        public int Version
        {
            get
            {
                return 17;
            }
        }

        #endregion

        #region IVariable Members
        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                // Name changes raise no PropertyChanged event.
                m_name = value;
            }
        }
        #endregion
    }
}
