/*
 * Exposes Square(frequencyNumber). Run converts the first argument to float, turning a null into
 * 0, and returns a SquareStream built from it, the constants 0.05f and 0, and the document's wave
 * format.
 */
using System;
using SoundLib;
using ExpressionLib;

namespace MusicKeyboard.Functions
{
    public class SquareFunction : IFunction
    {
        MusicKeyboardDocument m_doc;

        public SquareFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "Square"; }
        }

        public object Run(object[] @params)
        {
            float preq = Convert.ToSingle(@params[0]);
            return new SquareStream(preq, 0.05f, 0f, m_doc.WaveFormat);
        }

        public string Documentation
        {
            get { return "Square(frequencyNumber)\t- Generates a square sound wave."; }
        }
    }
}
