/*
 * Holds a clip's duration and frame rate, set once by the constructor and exposed read-only.
 */
using System;

namespace MovieEditor
{
	/// <summary>
	/// Summary description for MovieInfo.
	/// </summary>
	public class MovieInfo
	{
		TimeSpan m_duration;
		float m_frameRate;

		public TimeSpan Duration { get { return m_duration; }}
		public float FrameRate { get { return m_frameRate; }}

		public MovieInfo(TimeSpan duration, float frameRate)
		{
			this.m_duration = duration;
			this.m_frameRate = frameRate;
		}
	}
}
