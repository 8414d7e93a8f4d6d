using System;
using System.IO;

namespace SoundLib
{
	/// <summary>
	/// The keys of the piano from C1 to C8 in equal temperament (A4 = 440 Hz), and tones and
	/// guitar accords built from them. An instrument is a list of factors, one for each harmonic
	/// of the tone (the first is the fundamental).
	/// </summary>
	public class Tones
	{
		/// <summary>
		/// Frequencies of the keys, index 0 being C1 and each step one semitone.
		/// </summary>
		public static readonly float[] KEYS = CreateKeys();

		private static readonly string[] SHARP_NAMES = { "C", "CSharp", "D", "DSharp", "E", "F", "FSharp", "G", "GSharp", "A", "ASharp", "B" };
		private static readonly string[] FLAT_NAMES = { "C", "DFlat", "D", "EFlat", "E", "F", "GFlat", "G", "AFlat", "A", "BFlat", "B" };

		/// <summary>
		/// Keys of the open guitar strings from the low to the high string: E2 A2 D3 G3 B3 E4.
		/// </summary>
		private static readonly int[] GUITAR_STRINGS = { 16, 21, 26, 31, 35, 40 };

		private static float[] CreateKeys()
		{
			float[] keys = new float[85];
			for (int i = 0; i < keys.Length; i++)
			{
				// A4 has index 45.
				keys[i] = (float)(440.0 * Math.Pow(2, (i - 45) / 12.0));
			}
			return keys;
		}

		/// <summary>
		/// Index in KEYS of a key name such as "C4", "FSharp3" or "BFlat2".
		/// </summary>
		public static int KeyIndex(string name)
		{
			int digits = name.Length;
			while (digits > 0 && char.IsDigit(name[digits - 1])) digits--;
			string note = name.Substring(0, digits);
			int tone = Array.IndexOf(SHARP_NAMES, note);
			if (tone == -1) tone = Array.IndexOf(FLAT_NAMES, note);
			if (tone == -1 || digits == name.Length) throw new ArgumentException("Unknown key: " + name);
			int index = (int.Parse(name.Substring(digits)) - 1) * 12 + tone;
			if (index < 0 || index >= KEYS.Length) throw new ArgumentException("Unknown key: " + name);
			return index;
		}

		/// <summary>
		/// Name of the key at index in KEYS, with sharps, e.g. "CSharp4".
		/// </summary>
		public static string KeyName(int index)
		{
			return SHARP_NAMES[index % 12] + (index / 12 + 1);
		}

		/// <summary>
		/// The keys that an accord sounds: for each string that is played (fret 0 or more), the
		/// open string's key raised by the fret.
		/// </summary>
		public static int[] AccordKeys(int[] accord)
		{
			int count = 0;
			foreach (int fret in accord) if (fret >= 0) count++;
			int[] keys = new int[count];
			count = 0;
			for (int s = 0; s < accord.Length; s++)
			{
				if (accord[s] >= 0) keys[count++] = GUITAR_STRINGS[s] + accord[s];
			}
			return keys;
		}

		/// <summary>
		/// An endless tone: a sine for each harmonic of the frequency, at volume times the
		/// instrument's factor for it.
		/// </summary>
		public static Stream CreateToneStream(float frequency, float volume, float phase, WaveFormat format, float[] instrument)
		{
			Stream[] harmonics = new Stream[instrument.Length];
			for (int i = 0; i < instrument.Length; i++)
			{
				harmonics[i] = new SineStream(frequency * (i + 1), volume * instrument[i], phase, format);
			}
			return new MixStream(harmonics, format);
		}

		/// <summary>
		/// An endless accord: the tones of all strings played in a GuitarAccords table.
		/// </summary>
		public static Stream CreateAccordStream(int[] accord, float volume, float phase, WaveFormat format, float[] instrument)
		{
			int[] keys = AccordKeys(accord);
			Stream[] tones = new Stream[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				tones[i] = CreateToneStream(KEYS[keys[i]], volume, phase, format, instrument);
			}
			return new MixStream(tones, format);
		}
	}
}
