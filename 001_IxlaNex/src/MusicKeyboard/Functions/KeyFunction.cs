/*
 * Implements the Key function. Run turns a note name such as A4 or CSharp3 into a frequency
 * through a chain of string comparisons, then returns the stream that Tones.CreateToneStream
 * builds, using the wave format from the shared MusicKeyboardDocument. The instrument is the
 * document's DefaultInstrument unless a second argument supplies an Instrument, such as one built
 * by the Instrument function, whose FingerPrint is used instead. Names run from C1 to C8 plus
 * Silence, and each sharp name shares its frequency with the matching flat name. Any other name
 * silently gets frequency 0, exactly like Silence.
 */
using ExpressionLib;
using SoundLib;

namespace MusicKeyboard.Functions
{
    public class KeyFunction : IFunction
    {
        /// <summary>
        /// Consulted on every Run for DefaultInstrument and WaveFormat. Both are read fresh each
        /// time, so changes to the document apply from the next call.
        /// </summary>
        MusicKeyboardDocument m_doc;

        public KeyFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "Key"; }
        }

        public object Run(object[] @params)
        {
            // The note name must be a string. An empty argument array throws
            // IndexOutOfRangeException and a non-string throws InvalidCastException. A null name
            // matches no branch and produces the same frequency-0 tone as Silence.
            string key = (string)@params[0];

            // Zero is the fallback both for Silence and for any unrecognized or misspelled name. A
            // typo therefore yields a zero-frequency stream, not an error.
            float freq = 0;
            // Assigned before the optional override so that the one-argument form always has an
            // instrument array to pass on.
            float[] instrument = m_doc.DefaultInstrument;

            if (@params.Length > 1)
            {
                // The second argument must be an Instrument. A plain number throws
                // InvalidCastException, and a null throws NullReferenceException when FingerPrint
                // is read.
                instrument = ((Instrument)@params[1]).FingerPrint;
            }

            // Comparisons are ordinal and case-sensitive, so "a4" or "Csharp4" fall through to
            // frequency 0, and the first matching branch wins.
            if (key == "Silence")
            {
                freq = 0;
            }

            else if (key == "C1")
            {
                // The frequencies follow twelve-tone equal temperament with A4 at 440 Hz. Each
                // octave doubles the frequency, so A1 is 55, A2 is 110, A3 is 220 and A4 is 440.
                // Each semitone multiplies by about 1.05946; for example, 440 × 1.05946 ≈ 466.16
                // for ASharp4.
                freq = 32.7032f;
            }
            else if (key == "CSharp1")
            {
                // Each sharp name and its flat twin, here CSharp1 and DFlat1, carry the same
                // value. There are no names such as ESharp, FFlat, BSharp or CFlat, so those
                // resolve to 0.
                freq = 34.6479f;
            }

            else if (key == "DFlat1")
            {
                freq = 34.6479f;
            }
            else if (key == "D1")
            {
                freq = 36.7081f;
            }

            else if (key == "DSharp1")
            {
                freq = 38.8909f;
            }
            else if (key == "EFlat1")
            {
                freq = 38.8909f;
            }
            else if (key == "E1")
            {
                freq = 41.2035f;
            }

            else if (key == "F1")
            {
                freq = 43.6536f;
            }
            else if (key == "FSharp1")
            {
                freq = 46.2493f;
            }

            else if (key == "GFlat1")
            {
                freq = 46.2493f;
            }
            else if (key == "G1")
            {
                freq = 48.9995f;
            }

            else if (key == "GSharp1")
            {
                freq = 51.913f;
            }
            else if (key == "AFlat1")
            {
                freq = 51.913f;
            }
            else if (key == "A1")
            {
                freq = 55f;
            }

            else if (key == "ASharp1")
            {
                freq = 58.2705f;
            }
            else if (key == "BFlat1")
            {
                freq = 58.2705f;
            }
            else if (key == "B1")
            {
                freq = 61.7354f;
            }

            else if (key == "C2")
            {
                // Octave numbers change at C, so B1 (61.7354) is followed by C2 (65.4064), which
                // is exactly twice C1's 32.7032.
                freq = 65.4064f;
            }
            else if (key == "CSharp2")
            {
                freq = 69.2957f;
            }
            else if (key == "DFlat2")
            {
                freq = 69.2957f;
            }
            else if (key == "D2")
            {
                freq = 73.4162f;
            }
            else if (key == "DSharp2")
            {
                freq = 77.7817f;
            }
            else if (key == "EFlat2")
            {
                freq = 77.7817f;
            }
            else if (key == "E2")
            {
                freq = 82.4069f;
            }
            else if (key == "F2")
            {
                freq = 87.3071f;
            }
            else if (key == "FSharp2")
            {
                freq = 92.4986f;
            }
            else if (key == "GFlat2")
            {
                freq = 92.4986f;
            }
            else if (key == "G2")
            {
                freq = 97.9989f;
            }
            else if (key == "GSharp2")
            {
                freq = 103.826f;
            }
            else if (key == "AFlat2")
            {
                freq = 103.826f;
            }
            else if (key == "A2")
            {
                freq = 110f;
            }
            else if (key == "ASharp2")
            {
                freq = 116.541f;
            }
            else if (key == "BFlat2")
            {
                freq = 116.541f;
            }
            else if (key == "B2")
            {
                freq = 123.471f;
            }

            else if (key == "C3")
            {
                freq = 130.813f;
            }
            else if (key == "CSharp3")
            {
                freq = 138.591f;
            }
            else if (key == "DFlat3")
            {
                freq = 138.591f;
            }
            else if (key == "D3")
            {
                freq = 146.832f;
            }
            else if (key == "DSharp3")
            {
                freq = 155.563f;
            }
            else if (key == "EFlat3")
            {
                freq = 155.563f;
            }
            else if (key == "E3")
            {
                freq = 164.814f;
            }
            else if (key == "F3")
            {
                freq = 174.614f;
            }
            else if (key == "FSharp3")
            {
                freq = 184.997f;
            }
            else if (key == "GFlat3")
            {
                freq = 184.997f;
            }
            else if (key == "G3")
            {
                freq = 195.998f;
            }
            else if (key == "GSharp3")
            {
                freq = 207.652f;
            }
            else if (key == "AFlat3")
            {
                freq = 207.652f;
            }
            else if (key == "A3")
            {
                freq = 220f;
            }
            else if (key == "ASharp3")
            {
                freq = 233.082f;
            }
            else if (key == "BFlat3")
            {
                freq = 233.082f;
            }
            else if (key == "B3")
            {
                freq = 246.942f;
            }

            else if (key == "C4")
            {
                freq = 261.626f;
            }
            else if (key == "CSharp4")
            {
                freq = 277.183f;
            }
            else if (key == "DFlat4")
            {
                freq = 277.183f;
            }
            else if (key == "D4")
            {
                freq = 293.665f;
            }
            else if (key == "DSharp4")
            {
                freq = 311.127f;
            }
            else if (key == "EFlat4")
            {
                freq = 311.127f;
            }
            else if (key == "E4")
            {
                freq = 329.628f;
            }
            else if (key == "F4")
            {
                freq = 349.228f;
            }
            else if (key == "FSharp4")
            {
                freq = 369.994f;
            }
            else if (key == "GFlat4")
            {
                freq = 369.994f;
            }
            else if (key == "G4")
            {
                freq = 391.995f;
            }
            else if (key == "GSharp4")
            {
                freq = 415.305f;
            }
            else if (key == "AFlat4")
            {
                freq = 415.305f;
            }
            else if (key == "A4")
            {
                freq = 440f;
            }
            else if (key == "ASharp4")
            {
                freq = 466.164f;
            }
            else if (key == "BFlat4")
            {
                freq = 466.164f;
            }
            else if (key == "B4")
            {
                freq = 493.883f;
            }

            else if (key == "C5")
            {
                freq = 523.251f;
            }
            else if (key == "CSharp5")
            {
                freq = 554.365f;
            }
            else if (key == "DFlat5")
            {
                freq = 554.365f;
            }
            else if (key == "D5")
            {
                freq = 587.330f;
            }
            else if (key == "DSharp5")
            {
                freq = 622.254f;
            }
            else if (key == "EFlat5")
            {
                freq = 622.254f;
            }
            else if (key == "E5")
            {
                freq = 659.255f;
            }
            else if (key == "F5")
            {
                freq = 698.456f;
            }
            else if (key == "FSharp5")
            {
                freq = 739.989f;
            }
            else if (key == "GFlat5")
            {
                freq = 739.989f;
            }
            else if (key == "G5")
            {
                freq = 783.991f;
            }
            else if (key == "GSharp5")
            {
                freq = 830.609f;
            }
            else if (key == "AFlat5")
            {
                freq = 830.609f;
            }
            else if (key == "A5")
            {
                freq = 880f;
            }
            else if (key == "ASharp5")
            {
                freq = 932.328f;
            }
            else if (key == "BFlat5")
            {
                freq = 932.328f;
            }
            else if (key == "B5")
            {
                freq = 987.767f;
            }

            else if (key == "C6")
            {
                // The values are rounded to about six significant figures, so doubling a lower
                // octave can differ in the last digit. For example, 2 × 130.813 = 261.626 matches
                // C4, but 2 × 523.251 = 1046.502 against C6's 1046.50.
                freq = 1046.50f;
            }
            else if (key == "CSharp6")
            {
                freq = 1108.73f;
            }
            else if (key == "DFlat6")
            {
                freq = 1108.73f;
            }
            else if (key == "D6")
            {
                freq = 1174.66f;
            }
            else if (key == "DSharp6")
            {
                freq = 1244.51f;
            }
            else if (key == "EFlat6")
            {
                freq = 1244.51f;
            }
            else if (key == "E6")
            {
                freq = 1318.51f;
            }
            else if (key == "F6")
            {
                freq = 1396.91f;
            }
            else if (key == "FSharp6")
            {
                freq = 1479.98f;
            }
            else if (key == "GFlat6")
            {
                freq = 1479.98f;
            }
            else if (key == "G6")
            {
                freq = 1567.98f;
            }
            else if (key == "GSharp6")
            {
                freq = 1661.22f;
            }
            else if (key == "AFlat6")
            {
                freq = 1661.22f;
            }
            else if (key == "A6")
            {
                freq = 1760f;
            }
            else if (key == "ASharp6")
            {
                freq = 1864.66f;
            }
            else if (key == "BFlat6")
            {
                freq = 1864.66f;
            }
            else if (key == "B6")
            {
                freq = 1975.53f;
            }

            else if (key == "C7")
            {
                freq = 2093f;
            }
            else if (key == "CSharp7")
            {
                freq = 2217.46f;
            }
            else if (key == "DFlat7")
            {
                freq = 2217.46f;
            }
            else if (key == "D7")
            {
                freq = 2349.32f;
            }
            else if (key == "DSharp7")
            {
                freq = 2489.02f;
            }
            else if (key == "EFlat7")
            {
                freq = 2489.02f;
            }
            else if (key == "E7")
            {
                freq = 2637.02f;
            }
            else if (key == "F7")
            {
                freq = 2793.83f;
            }
            else if (key == "FSharp7")
            {
                freq = 2959.96f;
            }
            else if (key == "GFlat7")
            {
                freq = 2959.96f;
            }
            else if (key == "G7")
            {
                freq = 3135.96f;
            }
            else if (key == "GSharp7")
            {
                freq = 3322.44f;
            }
            else if (key == "AFlat7")
            {
                freq = 3322.44f;
            }
            else if (key == "A7")
            {
                freq = 3520f;
            }
            else if (key == "ASharp7")
            {
                freq = 3729.31f;
            }
            else if (key == "BFlat7")
            {
                freq = 3729.31f;
            }
            else if (key == "B7")
            {
                freq = 3951.07f;
            }

            else if (key == "C8")
            {
                // C8 is the only name in octave 8. D8 and higher, like any other unlisted name,
                // leave freq at 0.
                freq = 4186.01f;
            }


            // Passes the chosen frequency, the document's wave format and the instrument array to
            // CreateToneStream. The 0.05f and 0 arguments are constants, so Key gives callers no
            // way to change them. Silence and unknown names still get a stream here, not null.
            return Tones.CreateToneStream(freq, 0.05f, 0, m_doc.WaveFormat, instrument);
        }

        public string Documentation
        {
            get
            {
                // Help text for the one- and two-argument forms. The second form expects an
                // Instrument value rather than an instrument name.
                return "Key(toneText) - Plays a single tone with the default instrument.\r\n" +
                    "Key(toneText;instrument) - Plays a single tone with specified instrument.";
            }
        }
    }
}
