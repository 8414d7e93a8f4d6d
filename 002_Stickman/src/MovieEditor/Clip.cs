/*
 * Wraps one video file in the movie strip. The constructor reads the video's movie info and, when
 * that works, builds a GIF preview and loads it as a bitmap. StartAnimate and StopAnimate register
 * and unregister that bitmap with ImageAnimator. Each frame change advances the frames and asks
 * the owning strip to repaint. RefreshGIF rebuilds the preview from the video file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MovieEditor
{
	/// <summary>
	/// Encapsulates a movie clip in the movie strip control.
	/// </summary>
	public class Clip
	{
		private delegate void RefreshDelegate();

		private string m_videoFile;
		private string m_gifFile;
		private MovieInfo m_movieInfo;

		private Bitmap m_bmp;
		/// <summary>
		/// Guards StartAnimate and StopAnimate, so the bitmap is registered only once and is
		/// unregistered only while it is active.
		/// </summary>
		private bool m_isAnimating = false;
		private EventHandler onFrameChangeHandler;

		private MovieStripControl m_owner = null;

		private int m_x = 0;
		private int m_y = 0;

		public Clip(string file, MovieStripControl owner)
		{
			m_owner = owner;
			m_videoFile = null;
			m_gifFile   = null;
			m_bmp       = null;
			m_videoFile = file;
			// A null result leaves the GIF file, the bitmap and the frame handler unset.
			m_movieInfo = Functions.GetMovieInfo(file);
			if (m_movieInfo != null)
			{
				m_gifFile  = Functions.CreateGIF(file, false);
				m_bmp      = new Bitmap(m_gifFile);
				onFrameChangeHandler  = new EventHandler(OnFrameChange);
			}
		}

		public string VideoFile
		{
			get
			{
				return m_videoFile;
			}
		}

		public Bitmap Bmp
		{
			get
			{
				return m_bmp;
			}
		}

		public int X
		{
			get
			{
				return m_x;
			}
			set
			{
				m_x = value;
			}
		}

		public int Y
		{
			get
			{
				return m_y;
			}
			set
			{
				m_y = value;
			}
		}

		public void StartAnimate()
		{
			if (!m_isAnimating)
			{
				ImageAnimator.Animate(m_bmp, onFrameChangeHandler);
				m_isAnimating = true;
			}
		}

		public void StopAnimate()
		{
			if (m_isAnimating)
			{
				ImageAnimator.StopAnimate(m_bmp, onFrameChangeHandler);
				m_isAnimating = false;
			}
		}

		private void OnFrameChange(object sender, EventArgs e)
		{
			ImageAnimator.UpdateFrames();
			m_owner.RefreshGraphics();
		}

		public void RefreshGIF()
		{
			m_bmp.Dispose();
			m_gifFile = Functions.CreateGIF(m_videoFile, true);
			m_bmp     = new Bitmap(m_gifFile);
		}
	}
}
