// Stand-in for part of the Windows AVI library (AviFile): reads the sound of a RIFF WAVE file
// for the AVI writer and the converter that replace it here.
using System;
using System.IO;
using System.Text;

namespace AviFile
{
	/// <summary>
	/// The format and sample bytes of a RIFF WAVE file. For an extensible format the format tag is
	/// the one of its sub format.
	/// </summary>
	internal class WaveData
	{
		public int FormatTag;
		public int Channels;
		public int SamplesPerSec;
		public int BitsPerSample;
		public int BlockAlign;
		public byte[] Data;

		public static WaveData Read(string fileName)
		{
			using(BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
			{
				if(ReadId(reader) != "RIFF")
				{
					throw new NotSupportedException("Only WAVE sound files can be read here: " + fileName);
				}
				reader.ReadInt32();
				if(ReadId(reader) != "WAVE")
				{
					throw new NotSupportedException("Only WAVE sound files can be read here: " + fileName);
				}
				WaveData wave = new WaveData();
				while(reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
				{
					string id = ReadId(reader);
					int size = reader.ReadInt32();
					long next = reader.BaseStream.Position + size + (size & 1);
					if(id == "fmt ")
					{
						wave.FormatTag = reader.ReadUInt16();
						wave.Channels = reader.ReadUInt16();
						wave.SamplesPerSec = reader.ReadInt32();
						reader.ReadInt32();
						wave.BlockAlign = reader.ReadUInt16();
						wave.BitsPerSample = reader.ReadUInt16();
						if(wave.FormatTag == 0xFFFE && size >= 40)
						{
							// cbSize, valid bits, channel mask, then the sub format GUID.
							reader.ReadBytes(8);
							wave.FormatTag = reader.ReadUInt16();
						}
					}
					else if(id == "data")
					{
						wave.Data = reader.ReadBytes((int)Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position));
					}
					reader.BaseStream.Position = Math.Min(next, reader.BaseStream.Length);
				}
				if(wave.Channels == 0 || wave.Data == null)
				{
					throw new InvalidDataException("The WAVE file has no format or no data: " + fileName);
				}
				return wave;
			}
		}

		/// <summary>
		/// The WAVEFORMATEX of this sound (18 bytes, no extra data).
		/// </summary>
		public byte[] GetFormat()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((short)FormatTag);
			writer.Write((short)Channels);
			writer.Write(SamplesPerSec);
			writer.Write(SamplesPerSec * BlockAlign);
			writer.Write((short)BlockAlign);
			writer.Write((short)BitsPerSample);
			writer.Write((short)0);
			return stream.ToArray();
		}

		private static string ReadId(BinaryReader reader)
		{
			return Encoding.ASCII.GetString(reader.ReadBytes(4));
		}
	}
}
