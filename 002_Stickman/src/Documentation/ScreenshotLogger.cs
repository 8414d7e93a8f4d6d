/*
 * Collects screenshots by polling the clipboard. Start puts a 1x1 placeholder bitmap on the
 * clipboard and enables a 10 ms timer. Each tick that finds a larger bitmap copies it into the
 * image list, records the cursor position at the same index in a parallel list, puts the
 * placeholder back and raises LoggedImage. Captures go in at InsertIndex, which then advances, so
 * callers can set it to insert between existing images. Both lists must stay the same length,
 * which RemoveImage and Clear keep.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Documentation
{
	/// <summary>
	/// Summary description for ScreenshotLogger.
	/// </summary>
	public class ScreenshotLogger
	{
		Timer m_timer;
		/// <summary>
		/// Position where the next capture is inserted; it moves past each capture and shifts back
		/// when an earlier image is removed.
		/// </summary>
		int m_insertIndex = 0;
		Object m_dummy = new object();
		ArrayList m_images = new ArrayList();
		ArrayList m_cursorPositions = new ArrayList();

		public ScreenshotLogger()
		{
			m_timer = new Timer();
			m_timer.Interval = 10;
			m_timer.Tick += new EventHandler(m_timer_Tick);
		}

		public event EventHandler LoggedImage;

		private void m_timer_Tick(object sender, EventArgs e)
		{
			// Any clipboard error on a tick is ignored, and the clipboard is polled again on the
			// next tick.
			lock(m_dummy)
				try
				{
					IDataObject data = Clipboard.GetDataObject();
					
					if (data.GetDataPresent(DataFormats.Bitmap))
					{
						Image image = (Image)data.GetData(DataFormats.Bitmap);
						

						// A bitmap with width or height 1 is treated as the placeholder and
						// skipped, which stops the same clipboard image being logged on every
						// tick.
						if ((image.Width != 1) && (image.Height != 1))
						{
							// The clipboard image is copied into a new Bitmap and the original
							// disposed, so the stored image is an independent copy.
							Bitmap bitmap = new Bitmap(image);
							image.Dispose();

							m_images.Insert(m_insertIndex, bitmap);
							PointF position = new PointF(Cursor.Position.X, Cursor.Position.Y);
							m_cursorPositions.Insert(m_insertIndex, position);
							m_insertIndex++;

							Clipboard.SetDataObject(new DataObject(DataFormats.Bitmap, new Bitmap(1,1)));

							if (LoggedImage != null)
								LoggedImage(this, new EventArgs());
						}
					}
				}
				catch
				{}
		}

		public int ImageCount
		{
			get
			{
				lock(m_dummy)
					return m_images.Count;
			}
		}

		public Bitmap GetImage(int index)
		{
			return (Bitmap)m_images[index];
		}

		public void SetImage(int index, Bitmap image)
		{
			m_images[index] = image;
		}
		
		public void RemoveImage(int index)
		{
			Bitmap image = (Bitmap)m_images[index];
			image.Dispose();
			m_images.RemoveAt(index);
			m_cursorPositions.RemoveAt(index);
			if (index < m_insertIndex)
				m_insertIndex--;
		}

		public PointF GetCursorPosition(int index)
		{
			return (PointF)m_cursorPositions[index];
		}

		public void SetCursorPosition(int index, PointF position)
		{
			m_cursorPositions[index] = position;
		}

		public void Start()
		{
			Clipboard.SetDataObject(new DataObject(DataFormats.Bitmap, new Bitmap(1,1)));
			m_timer.Enabled = true;
		}

		public void Stop()
		{
			m_timer.Enabled = false;
		}

		public bool IsLogging { get { return m_timer.Enabled; } }
		
		public void Clear(bool dispose)
		{
			if (dispose)
			{
				foreach (Bitmap b in m_images)
					b.Dispose();
				GC.Collect();
			}

			m_images.Clear();
			m_cursorPositions.Clear();
		}

		public int InsertIndex 
		{
			get { return m_insertIndex; }
			set { m_insertIndex = value; }
		}
		
		/// <summary>
		/// Draws the default cursor offset up and left by a third of its size; for a 32x32 cursor
		/// the image is drawn 10 pixels up and left of position.
		/// </summary>
		public static void DrawCursor(Graphics g, PointF position)
		{
			Cursor cursor = System.Windows.Forms.Cursors.Default;
			if (cursor != null)
			{
				Bitmap cursorBitmap = new Bitmap(cursor.Size.Width, cursor.Size.Height);
				Graphics cursorGraphics = Graphics.FromImage(cursorBitmap);
				cursor.Draw(cursorGraphics, new System.Drawing.Rectangle(0,0,cursor.Size.Width,cursor.Size.Height));
				g.DrawImage(cursorBitmap, position.X - cursor.Size.Width / 3, position.Y - cursor.Size.Height / 3);
				cursorBitmap.Dispose();
			}
		}
		
		public Bitmap[] GetBitmaps()
		{
			Bitmap[] ret = new Bitmap[m_images.Count];
			m_images.CopyTo(ret, 0);
			return ret;
		}

		public PointF[] GetCursorPositions()
		{
			PointF[] ret = new PointF[m_cursorPositions.Count];
			m_cursorPositions.CopyTo(ret, 0);
			return ret;
		}
	}
}
