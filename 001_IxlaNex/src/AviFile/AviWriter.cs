/*
 * Writes video frames, and optionally audio from a file, into an AVI file through an AviManager
 * created in Open, so Open must come first. The video stream is created on the first AddFrame
 * call.
 */
using System.Drawing;

namespace AviFile
{
	/// <summary>
	/// A simple AVI file writer.
	/// </summary>
	public class AviWriter : IAviWriter
	{
		private AviManager m_manager;
		private VideoStream m_aviStream;

		private double m_frameRate;
		private bool m_compress;
		private System.Windows.Forms.Form m_form;

		public void Open( string fileName, double frameRate, bool compress, System.Windows.Forms.Form form )
		{
			m_manager = new AviManager( fileName, false );

			m_frameRate = frameRate;
			m_compress = compress;
			m_form = form;
		}

		public void AddFrame( Bitmap bmp )
		{
			// The first bitmap goes to AddVideoStream, which creates the stream from it; only
			// later bitmaps go through AddFrame.
			if( m_aviStream == null )
				m_aviStream = m_manager.AddVideoStream( m_compress, m_frameRate, bmp, m_form );
			else
				m_aviStream.AddFrame( bmp );
		}

		public void AddSound( string fileName )
		{
			m_manager.AddAudioStream( fileName, 0 );
		}

		public void Close()
		{
			// Any exception from closing is swallowed, so Close never throws.
			try
			{
				if( m_manager != null )
					m_manager.Close();
			}
			catch
			{
			}
		}
	}
}
