using System;

namespace SoundLib
{
	/// <summary>
	/// Layout of wave data, as stored in the "fmt " chunk of a WAV file: encoding, channels,
	/// sample rate and sample size.
	/// </summary>
	public class WaveFormat
	{
		public short wFormatTag;
		public short nChannels;
		public int nSamplesPerSec;
		public int nAvgBytesPerSec;
		public short nBlockAlign;
		public short wBitsPerSample;
		public short cbSize;

		public WaveFormat()
		{
		}

		/// <summary>
		/// PCM format; block size and bytes per second follow from the three values.
		/// </summary>
		public WaveFormat(int rate, int bits, int channels)
		{
			wFormatTag = (short)WaveFormats.Pcm;
			nChannels = (short)channels;
			nSamplesPerSec = rate;
			wBitsPerSample = (short)bits;
			cbSize = 0;
			nBlockAlign = (short)(channels * (bits / 8));
			nAvgBytesPerSec = nSamplesPerSec * nBlockAlign;
		}

		public override bool Equals(object obj)
		{
			WaveFormat f = obj as WaveFormat;
			return f != null && f.wFormatTag == wFormatTag && f.nChannels == nChannels &&
				f.nSamplesPerSec == nSamplesPerSec && f.wBitsPerSample == wBitsPerSample &&
				f.nBlockAlign == nBlockAlign;
		}

		public override int GetHashCode()
		{
			return nSamplesPerSec ^ (wBitsPerSample << 20) ^ (nChannels << 26) ^ (wFormatTag << 28);
		}
	}
}
