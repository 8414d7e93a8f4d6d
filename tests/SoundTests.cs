using System;
using System.IO;
using MusicKeyboard;
using MusicKeyboard.Functions;
using SoundLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>Sounds are generated, mixed and written as WAV files; guitar accords sound their notes.</summary>
	public class SoundTests
	{
		private static readonly WaveFormat CD = new WaveFormat(44100, 16, 2);

		private static byte[] ReadData(string file, out WaveFormat format)
		{
			using (WaveStream wave = new WaveStream(file))
			{
				format = wave.Format;
				byte[] data = new byte[wave.Length];
				Assert.Equal(data.Length, wave.Read(data, 0, data.Length));
				return data;
			}
		}

		[Fact]
		public void ToneAfterSilenceIsWrittenAsWaveOfItsFrames()
		{
			string tone = Path.GetTempFileName();
			string joined = Path.GetTempFileName();
			try
			{
				// Four beats of C4 at 100 ms a beat: 0.4 s, written in whole 1024-byte buffers.
				new Game.MusicParser("C4 0---").Generate(tone, CD);
				WaveFormat format;
				Assert.Equal(70656, ReadData(tone, out format).Length);

				// One second of silence, then the tone: 35 frames at 25 a second.
				MovieEditor.Functions.JoinWave(new string[] { "silence:1", tone }, joined);
				byte[] data = ReadData(joined, out format);
				Assert.Equal(CD, format);
				Assert.Equal(35 * 1764 * 4, data.Length);
				Assert.Equal(data.Length + 36, new FileInfo(joined).Length - 8);
				for (int i = 0; i < 176400; i++) Assert.Equal(0, data[i]);
				int loudest = 0;
				for (int i = 176400; i < data.Length; i += 2) loudest = Math.Max(loudest, Math.Abs((int)BitConverter.ToInt16(data, i)));
				Assert.True(loudest > 3000);
			}
			finally
			{
				File.Delete(tone);
				File.Delete(joined);
			}
		}

		[Fact]
		public void JoinedWaveConvertsRateBitsAndChannels()
		{
			string source = Path.GetTempFileName();
			string joined = Path.GetTempFileName();
			try
			{
				// 22050 Hz, 8 bit mono: a ramp of 22050 samples.
				WaveFormat mono = new WaveFormat(22050, 8, 1);
				RecordWriter writer = new RecordWriter(new FileStream(source, FileMode.Create), mono);
				writer.WriteHeader();
				byte[] ramp = new byte[22050];
				for (int i = 0; i < ramp.Length; i++) ramp[i] = (byte)(i % 200 + 28);
				writer.WriteWaveData(ramp, 0, ramp.Length);
				writer.Close();

				MovieEditor.Functions.JoinWave(new string[] { source }, joined);
				WaveFormat format;
				byte[] data = ReadData(joined, out format);
				Assert.Equal(25 * 1764 * 4, data.Length);
				// Every source sample lands on even frames, the same on both channels, as 16 bit.
				for (int frame = 0; frame < 44000; frame += 2)
				{
					short left = BitConverter.ToInt16(data, frame * 4);
					short right = BitConverter.ToInt16(data, frame * 4 + 2);
					Assert.Equal(left, right);
					Assert.InRange(left, (ramp[frame / 2] - 128) * 256 - 300, (ramp[frame / 2] - 128) * 256 + 300);
				}
			}
			finally
			{
				File.Delete(source);
				File.Delete(joined);
			}
		}

		private static double Strength(float[] samples, float frequency)
		{
			double re = 0, im = 0;
			for (int n = 0; n < samples.Length; n += 2)
			{
				double a = 2 * Math.PI * frequency * (n / 2) / 44100.0;
				re += samples[n] * Math.Cos(a);
				im += samples[n] * Math.Sin(a);
			}
			return Math.Sqrt(re * re + im * im);
		}

		[Fact]
		public void GuitarAccordSoundsItsNotes()
		{
			// The script's GuitarAccord: C major sounds C3 E3 G3 C4 E4 from the strings; A minor
			// adds the open A2 string.
			GuitarAccordFunction accord = new GuitarAccordFunction(new MusicKeyboardDocument());
			float[] c = new float[88200];
			((FloatStream)accord.Run(new object[] { "C" })).ReadFloats(c, 0, c.Length);
			float[] am = new float[88200];
			((FloatStream)accord.Run(new object[] { "Am" })).ReadFloats(am, 0, am.Length);

			foreach (string note in new string[] { "C3", "E3", "G3" }) Assert.True(Strength(c, Tones.KEYS[Tones.KeyIndex(note)]) > 200, note);
			Assert.True(Strength(c, Tones.KEYS[Tones.KeyIndex("A2")]) < 50);
			Assert.True(Strength(c, Tones.KEYS[Tones.KeyIndex("FSharp3")]) < 50);
			Assert.True(Strength(am, Tones.KEYS[Tones.KeyIndex("A2")]) > 200);
		}
	}
}
