using System;
using System.Collections;
using System.IO;

namespace SoundLib
{
	/// <summary>
	/// An endless mix that sounds are added to while it plays, as in a game: each sound plays
	/// for its length in seconds and is then dropped, or starts over when it repeats. At most
	/// maxSounds sounds play at once; more are not added.
	/// </summary>
	public class DirectMixStream : FloatStream
	{
		private class Sound
		{
			public Stream Original;
			public FloatStream Stream;
			public long Frames;
			public long Played;
			public bool Repeat;
		}

		private ArrayList m_sounds = new ArrayList();
		private int m_maxSounds;
		private float[] m_buffer;

		public DirectMixStream(WaveFormat format, int maxSounds) : base(format)
		{
			m_maxSounds = maxSounds;
		}

		public void AddSound(Stream stream, float length, bool repeat)
		{
			lock (m_sounds)
			{
				if (m_sounds.Count >= m_maxSounds) return;
				Sound sound = new Sound();
				sound.Original = stream;
				sound.Stream = stream as FloatStream;
				if (sound.Stream == null) sound.Stream = new ConvertFormatStream(stream, m_format);
				sound.Frames = (long)(length * m_format.nSamplesPerSec);
				sound.Repeat = repeat;
				m_sounds.Add(sound);
			}
		}

		/// <summary>
		/// True while the stream, or a stream converted from it, is in the mix.
		/// </summary>
		public bool IsPlaying(Stream stream)
		{
			lock (m_sounds)
			{
				foreach (Sound sound in m_sounds)
				{
					ConvertFormatStream converted = sound.Original as ConvertFormatStream;
					if (sound.Original == stream || (converted != null && converted.Source == stream)) return true;
				}
				return false;
			}
		}

		public void StopAllSounds()
		{
			lock (m_sounds)
			{
				m_sounds.Clear();
			}
		}

		protected override int ReadSamples(float[] buffer, int offset, int count)
		{
			int channels = m_format.nChannels;
			int frames = count / channels;
			Array.Clear(buffer, offset, count);
			if (m_buffer == null || m_buffer.Length < count) m_buffer = new float[count];
			lock (m_sounds)
			{
				for (int s = m_sounds.Count - 1; s >= 0; s--)
				{
					Sound sound = (Sound)m_sounds[s];
					int done = 0;
					while (done < frames)
					{
						int n = (int)Math.Min(frames - done, sound.Frames - sound.Played);
						if (n <= 0)
						{
							if (!sound.Repeat || sound.Frames <= 0)
							{
								m_sounds.RemoveAt(s);
								break;
							}
							sound.Stream.Position = 0;
							sound.Played = 0;
							continue;
						}
						int read = sound.Stream.ReadFloats(m_buffer, 0, n * channels);
						for (int i = 0; i < read; i++) buffer[offset + done * channels + i] += m_buffer[i];
						sound.Played += n;
						done += n;
					}
				}
			}
			return count;
		}
	}
}
