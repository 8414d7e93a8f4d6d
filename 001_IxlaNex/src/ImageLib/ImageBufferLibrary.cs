/*
 * Pools bitmaps for reuse in one static list shared by all callers and guarded by a lock.
 * GetBuffer takes out a pooled bitmap of exactly the requested size or creates a new 32bpp ARGB
 * one, and Deliver puts it back; a reused bitmap keeps its old pixels.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace ImageLib
{
	public class ImageBufferLibrary
	{
		private static ArrayList m_buffers = new ArrayList();
		private static object m_dummy = new object();

		public static Bitmap GetBuffer(int width, int height){
			if (width <=0 || height <=0)
				return null;
			lock(m_dummy){
				int count = m_buffers.Count;
				Bitmap result = null;
				// Searches from the end, so the most recently delivered matching bitmap is reused
				// first.
				for (int i = count -1; i >=0; i--){
					Bitmap bitmap = (Bitmap)m_buffers[i];
					if (bitmap.Width == width && bitmap.Height == height){
						m_buffers.RemoveAt(i);
						return bitmap;
					}
				}	
				result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
				return result;
			}
		}

		public static void Deliver(Bitmap buffer){
			lock(m_dummy){
				m_buffers.Add(buffer);
			}
		}


	}
}
