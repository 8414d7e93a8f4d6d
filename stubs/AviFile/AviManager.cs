// Stand-in for the Windows AVI library (AviFile, built on the system's AVIFile functions and
// codecs), which can't be had here. It writes a real, playable AVI file: uncompressed 24-bit
// video frames and, when given, the sound of a WAVE file, with an index.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace AviFile
{
	/// <summary>
	/// Writes an AVI file: the frames go straight into the 'movi' list behind room kept for the
	/// headers; Close adds the sound, the index and the headers.
	/// </summary>
	public class AviManager
	{
		// The 'movi' list starts here; the headers and a JUNK chunk fill the room before it.
		private const int MOVI_POSITION = 2036;

		private FileStream m_file;
		private ArrayList m_index = new ArrayList();
		private VideoStream m_videoStream;
		private WaveData m_audio;
		private int m_audioStartFrame;

		/// <summary>
		/// Creates the file; the stand-in always writes a new file.
		/// </summary>
		public AviManager(string fileName, bool open)
		{
			m_file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			m_file.Position = MOVI_POSITION + 12;
		}

		/// <summary>
		/// The stream takes the size of the first frame; no codec compresses it here.
		/// </summary>
		public VideoStream AddVideoStream(bool compress, double frameRate, Bitmap firstFrame, Form form)
		{
			m_videoStream = new VideoStream(this, frameRate, firstFrame.Width, firstFrame.Height);
			m_videoStream.AddFrame(firstFrame);
			return m_videoStream;
		}

		/// <summary>
		/// Reads the WAVE file; its sound starts at the given frame and is written on Close.
		/// </summary>
		public void AddAudioStream(string waveFileName, int startAtFrameIndex)
		{
			m_audio = WaveData.Read(waveFileName);
			m_audioStartFrame = startAtFrameIndex;
		}

		internal void WriteChunk(string id, byte[] data, int length)
		{
			m_index.Add(new object[]{id, (int)(m_file.Position - MOVI_POSITION - 8), length});
			BinaryWriter writer = new BinaryWriter(m_file);
			writer.Write(Encoding.ASCII.GetBytes(id));
			writer.Write(length);
			writer.Write(data, 0, length);
			if((length & 1) != 0)
			{
				writer.Write((byte)0);
			}
		}

		public void Close()
		{
			int frames = m_videoStream != null ? m_videoStream.FrameCount : 0;
			double frameRate = m_videoStream != null ? m_videoStream.FrameRate : 25;
			int audioBytes = 0;
			if(m_audio != null)
			{
				int silence = (int)(m_audioStartFrame / frameRate * m_audio.SamplesPerSec) * m_audio.BlockAlign;
				byte[] data = new byte[silence + m_audio.Data.Length];
				if(m_audio.BitsPerSample == 8)
				{
					for(int i = 0; i < silence; i++)
					{
						data[i] = 128;
					}
				}
				Array.Copy(m_audio.Data, 0, data, silence, m_audio.Data.Length);
				audioBytes = data.Length - data.Length % m_audio.BlockAlign;
				// One chunk a second of sound.
				int chunk = m_audio.SamplesPerSec * m_audio.BlockAlign;
				for(int offset = 0; offset < audioBytes; offset += chunk)
				{
					byte[] part = new byte[Math.Min(chunk, audioBytes - offset)];
					Array.Copy(data, offset, part, 0, part.Length);
					WriteChunk("01wb", part, part.Length);
				}
			}

			BinaryWriter writer = new BinaryWriter(m_file);
			long moviEnd = m_file.Position;
			writer.Write(Encoding.ASCII.GetBytes("idx1"));
			writer.Write(m_index.Count * 16);
			foreach(object[] entry in m_index)
			{
				writer.Write(Encoding.ASCII.GetBytes((string)entry[0]));
				// Every chunk is a key frame.
				writer.Write(0x10);
				writer.Write((int)entry[1]);
				writer.Write((int)entry[2]);
			}
			long fileEnd = m_file.Position;

			int width = m_videoStream != null ? m_videoStream.Width : 0;
			int height = m_videoStream != null ? m_videoStream.Height : 0;
			int frameSize = m_videoStream != null ? m_videoStream.FrameSize : 0;
			int streams = (m_videoStream != null ? 1 : 0) + (m_audio != null ? 1 : 0);

			MemoryStream strls = new MemoryStream();
			BinaryWriter h = new BinaryWriter(strls);
			if(m_videoStream != null)
			{
				MemoryStream strl = new MemoryStream();
				BinaryWriter s = new BinaryWriter(strl);
				WriteStreamHeader(s, "vids", "DIB ", 1000, (int)Math.Round(frameRate * 1000), frames, frameSize, 0, width, height);
				s.Write(Encoding.ASCII.GetBytes("strf"));
				s.Write(40);
				s.Write(40);
				s.Write(width);
				s.Write(height);
				s.Write((short)1);
				s.Write((short)24);
				s.Write(0);
				s.Write(frameSize);
				s.Write(new byte[16]);
				WriteList(h, "strl", strl.ToArray());
			}
			if(m_audio != null)
			{
				MemoryStream strl = new MemoryStream();
				BinaryWriter s = new BinaryWriter(strl);
				WriteStreamHeader(s, "auds", "\0\0\0\0", m_audio.BlockAlign, m_audio.SamplesPerSec * m_audio.BlockAlign,
					audioBytes / m_audio.BlockAlign, m_audio.SamplesPerSec * m_audio.BlockAlign, m_audio.BlockAlign, 0, 0);
				byte[] format = m_audio.GetFormat();
				s.Write(Encoding.ASCII.GetBytes("strf"));
				s.Write(format.Length);
				s.Write(format);
				WriteList(h, "strl", strl.ToArray());
			}

			MemoryStream hdrl = new MemoryStream();
			BinaryWriter a = new BinaryWriter(hdrl);
			a.Write(Encoding.ASCII.GetBytes("avih"));
			a.Write(56);
			a.Write((int)Math.Round(1000000 / frameRate));
			a.Write((int)((frameSize + audioBytes / Math.Max(1, frames)) * frameRate));
			a.Write(0);
			// AVIF_HASINDEX
			a.Write(0x10);
			a.Write(frames);
			a.Write(0);
			a.Write(streams);
			a.Write(frameSize);
			a.Write(width);
			a.Write(height);
			a.Write(new byte[16]);
			a.Write(strls.ToArray());

			m_file.Position = 0;
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			writer.Write((int)(fileEnd - 8));
			writer.Write(Encoding.ASCII.GetBytes("AVI "));
			WriteList(writer, "hdrl", hdrl.ToArray());
			writer.Write(Encoding.ASCII.GetBytes("JUNK"));
			writer.Write((int)(MOVI_POSITION - m_file.Position - 4));
			m_file.Position = MOVI_POSITION;
			writer.Write(Encoding.ASCII.GetBytes("LIST"));
			writer.Write((int)(moviEnd - MOVI_POSITION - 8));
			writer.Write(Encoding.ASCII.GetBytes("movi"));
			m_file.Close();
		}

		private static void WriteList(BinaryWriter writer, string type, byte[] data)
		{
			writer.Write(Encoding.ASCII.GetBytes("LIST"));
			writer.Write(data.Length + 4);
			writer.Write(Encoding.ASCII.GetBytes(type));
			writer.Write(data);
		}

		private static void WriteStreamHeader(BinaryWriter s, string type, string handler, int scale, int rate, int length,
			int bufferSize, int sampleSize, int width, int height)
		{
			s.Write(Encoding.ASCII.GetBytes("strh"));
			s.Write(56);
			s.Write(Encoding.ASCII.GetBytes(type));
			s.Write(Encoding.ASCII.GetBytes(handler));
			s.Write(0);
			s.Write(0);
			s.Write(0);
			s.Write(scale);
			s.Write(rate);
			s.Write(0);
			s.Write(length);
			s.Write(bufferSize);
			s.Write(-1);
			s.Write(sampleSize);
			s.Write((short)0);
			s.Write((short)0);
			s.Write((short)width);
			s.Write((short)height);
		}
	}
}
