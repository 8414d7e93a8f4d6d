/*
 * Exposes a GuitarAccord function to the expression engine through IFunction. Run reads a chord
 * name and an optional volume from the argument array, and GuitarAccord scales that volume and
 * maps the name to one of the GuitarAccords tables. Tones.CreateAccordStream then turns the table
 * into a stream, using the wave format and default instrument read from the shared
 * MusicKeyboardDocument at call time. The document is supplied once in the constructor, so the
 * stream gets whatever format and instrument the document holds when Run is called. A name that
 * matches no branch yields null instead of a stream.
 */
using System;

using SoundLib;
using ExpressionLib;

namespace MusicKeyboard.Functions
{
    /// <summary>
    /// Holds no state except the document reference, which is never reassigned after construction,
    /// so repeated Run calls do not affect each other.
    /// </summary>
    public class GuitarAccordFunction: IFunction
    {
        /// <summary>
        /// Read on each matched chord for WaveFormat and DefaultInstrument. With a null document
        /// every matched name throws NullReferenceException, while unknown names still return null
        /// because they never touch this field.
        /// </summary>
        MusicKeyboardDocument m_doc;

        public GuitarAccordFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "GuitarAccord"; }
        }

        public object Run(object[] @params)
        {
            // The first argument must be a string. An empty array throws IndexOutOfRangeException,
            // a non-string throws InvalidCastException, and a null passes the cast and ends with
            // GuitarAccord returning null.
            string accord = (string)@params[0];

            // Volume defaults to 1 when only the chord name is given, and any arguments after the
            // second are ignored.
            float volume = 1f;

            if (@params.Length > 1)
            {
                // Convert.ToSingle accepts any IConvertible, such as int, double or a numeric
                // string parsed with the current culture. A null argument becomes 0, which gives a
                // zero volume rather than an error.
                volume = Convert.ToSingle(@params[1]);
            }

            return GuitarAccord(accord, volume);
        }

        /// <summary>
        /// Returns the chord stream or null. The comparisons use C# string equality, which is
        /// ordinal and case-sensitive, so "c" or "am" match nothing, and the first equal branch
        /// returns at once.
        /// </summary>
        System.IO.Stream GuitarAccord(string accord, float volume)
        {
            // Scales the user volume down before it reaches CreateAccordStream: the default 1
            // becomes 0.02, and a volume of 5 becomes 0.1.
            volume *= 0.02f;

            // Every chord is created with phase 0, and nothing below changes this value.
            float phase = 0;

            // The chain covers twelve roots, each in a plain, a 7 and an m form, for 36 names plus
            // the extra aliases.
            if (accord == "C")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_C, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            
            else if (accord == "C7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_C7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "CM" || accord == "Cm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Cm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "CSharp")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "CSharp7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "CSharpm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DFlat")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DFlat7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DFlatm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_CSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "D")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_D, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "D7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_D7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Dm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Dm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DSharp")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlat, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DSharp7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlat7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "DSharpm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlatm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "EFlat")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlat, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "EFlat7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlat7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "EFlatm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_EFlatm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "E")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_E, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "E7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_E7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Em")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Em, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "F")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_F, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "F7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_F7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Fm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Fm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "FSharp")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "FSharp7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "FSharpm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GFlat")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GFlat7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GFlatm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_FSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "G")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_G, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "G7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_G7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Gm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Gm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GSharp")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GSharp7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "GSharpm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "AFlat")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharp, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "AFlat7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharp7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "AFlatm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_GSharpm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "A")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_A, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "A7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_A7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Am")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Am, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "ASharp")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlat, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "ASharp7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlat7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "ASharpm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlatm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "BFlat")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlat, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "BFlat7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlat7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "BFlatm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_BFlatm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "B")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_B, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "B7")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_B7, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }
            else if (accord == "Bm")
            {
                return Tones.CreateAccordStream(GuitarAccords.ACCORD_Bm, volume, phase, m_doc.WaveFormat, m_doc.DefaultInstrument);
            }


            // Reached for any unmatched name, including null, without throwing. Callers therefore
            // receive null instead of a stream and must check for it.
            return null;
        }

        public string Documentation
        {
            get
            {
                // Help text listing the one- and two-argument call forms, which match Run's
                // chord-name and volume parameters.
                return "GuitarAccord(accordText)\t- Generates a guitar accord.\r\n" +
                    "GuitarAccord(accordText;volumeNumber)";
            }
        }
    }
}
