/*
 * Contract for a video writer that is opened with a frame rate and fed bitmap frames and a sound
 * file.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AviFile
{
	public interface IAviWriter
	{
		void Open(string fileName, double frameRate, bool compress, Form form);
		void AddFrame(Bitmap bmp);
		void AddSound(string fileName);
		void Close();
	}
}
