// Stand-in for the audio conversion of the Windows AVI library (AviFile), which uses the
// system's codecs. Here it converts WAVE files of any PCM or float sample format and channel
// count into 16-bit PCM WAVE with at most two channels; other file types are not supported.
using System;
using System.IO;

namespace AviFile
{
	/// <summary>
	/// Converts sound files into a format the program plays and mixes.
	/// </summary>
	public class Converter
	{
		public enum AUDIO_FORMAT
		{
			WAV
		}

		/// <summary>
		/// Writes outFile as 16-bit PCM; channels beyond the first two are dropped.
		/// </summary>
		public static void ConvertAudio(string inFile, string outFile, AUDIO_FORMAT format)
		{
			WaveData wave = WaveData.Read(inFile);
			int bytesPerSample = wave.BlockAlign / wave.Channels;
			bool isFloat = wave.FormatTag == 3;
			if((wave.FormatTag != 1 && !isFloat) || bytesPerSample < 1 || bytesPerSample > 8)
			{
				throw new NotSupportedException("The WAVE format " + wave.FormatTag + " can not be converted here.");
			}
			int channels = Math.Min(2, wave.Channels);
			int frames = wave.Data.Length / wave.BlockAlign;
			byte[] data = new byte[frames * channels * 2];
			for(int i = 0; i < frames; i++)
			{
				for(int c = 0; c < channels; c++)
				{
					int offset = i * wave.BlockAlign + c * bytesPerSample;
					short sample = ToInt16(wave.Data, offset, bytesPerSample, isFloat);
					data[(i * channels + c) * 2] = (byte)sample;
					data[(i * channels + c) * 2 + 1] = (byte)(sample >> 8);
				}
			}

			using(BinaryWriter writer = new BinaryWriter(File.Create(outFile)))
			{
				writer.Write(new char[]{'R', 'I', 'F', 'F'});
				writer.Write(36 + data.Length);
				writer.Write(new char[]{'W', 'A', 'V', 'E', 'f', 'm', 't', ' '});
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)channels);
				writer.Write(wave.SamplesPerSec);
				writer.Write(wave.SamplesPerSec * channels * 2);
				writer.Write((short)(channels * 2));
				writer.Write((short)16);
				writer.Write(new char[]{'d', 'a', 't', 'a'});
				writer.Write(data.Length);
				writer.Write(data);
			}
		}

		/// <summary>
		/// 8-bit PCM is unsigned, wider PCM signed little endian (its top two bytes are kept);
		/// float samples of -1 to 1 are scaled and clipped.
		/// </summary>
		private static short ToInt16(byte[] data, int offset, int bytes, bool isFloat)
		{
			if(isFloat)
			{
				double value = bytes == 8 ? BitConverter.ToDouble(data, offset) : BitConverter.ToSingle(data, offset);
				return (short)Math.Max(-32768, Math.Min(32767, Math.Round(value * 32767)));
			}
			if(bytes == 1)
			{
				return (short)((data[offset] - 128) << 8);
			}
			return (short)(data[offset + bytes - 2] | (data[offset + bytes - 1] << 8));
		}
	}
}
