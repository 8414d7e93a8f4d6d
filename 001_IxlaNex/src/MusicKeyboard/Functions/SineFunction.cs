/*
 * Exposes Sine(frequencyNumber). Run converts the first argument to float and returns a SineStream
 * built from it, the constants 0.05f and 0, and the document's current wave format. Any extra
 * arguments are ignored.
 */
using System;
using ExpressionLib;
using SoundLib;

namespace MusicKeyboard.Functions
{
    public class SineFunction : IFunction
    {
        MusicKeyboardDocument m_doc;

        public SineFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "Sine"; }
        }

        public object Run(object[] @params)
        {
            float preq = Convert.ToSingle(@params[0]);
            return new SineStream(preq, 0.05f, 0f, m_doc.WaveFormat);
        }

        public string Documentation
        {
            get { return "Sine(frequencyNumber) - Generates a sound wave by sine curve."; }
        }
    }
}
