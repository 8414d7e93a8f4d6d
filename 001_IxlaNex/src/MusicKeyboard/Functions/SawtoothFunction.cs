/*
 * Exposes Sawtooth(frequencyNumber). Run converts the first argument with Convert.ToSingle and
 * returns a SawtoothStream built from it, the constants 0.05f and 0, and the document's wave
 * format. An empty argument list throws IndexOutOfRangeException.
 */
using System;
using SoundLib;
using ExpressionLib;

namespace MusicKeyboard.Functions
{
    public class SawtoothFunction : IFunction
    {
        MusicKeyboardDocument m_doc;

        public SawtoothFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "Sawtooth"; }
        }

        public object Run(object[] @params)
        {
            float preq = Convert.ToSingle(@params[0]);
            return new SawtoothStream(preq, 0.05f, 0f, m_doc.WaveFormat);
        }

        public string Documentation
        {
            get { return "Sawtooth(frequencyNumber)\t- Generates a sawtooth sound by frequency."; }
        }
    }
}
