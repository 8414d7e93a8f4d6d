using SoundLib;

namespace MusicKeyboard
{
	/// <summary>
	/// The settings that the music keyboard's functions make sounds with: the wave format
	/// (44100 Hz, 16 bit stereo) and the instrument used when none is given.
	/// </summary>
	public class MusicKeyboardDocument
	{
		private WaveFormat m_waveFormat = new WaveFormat(44100, 16, 2);
		private float[] m_defaultInstrument = Instruments.ELECTRONIC_PIANO;

		public WaveFormat WaveFormat
		{
			get { return m_waveFormat; }
		}

		public float[] DefaultInstrument
		{
			get { return m_defaultInstrument; }
			set { m_defaultInstrument = value; }
		}
	}
}
