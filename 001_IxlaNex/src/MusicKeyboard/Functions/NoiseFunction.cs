/*
 * Exposes a Noise function that ignores any arguments and returns a new NoiseStream built with the
 * constants 0.05f and 0 and the shared document's current wave format.
 */
using SoundLib;
using ExpressionLib;

namespace MusicKeyboard.Functions
{
    public class NoiseFunction : IFunction
    {
        MusicKeyboardDocument m_doc;

        public NoiseFunction(MusicKeyboardDocument doc)
        {
            m_doc = doc;
        }

        public string Name
        {
            get { return "Noise"; }
        }

        public object Run(object[] @params)
        {
            return new NoiseStream(0.05f, 0f, m_doc.WaveFormat);
        }

        public string Documentation
        {
            get { return "Noise()\t- Generates noise sound."; }
        }
    }
}
