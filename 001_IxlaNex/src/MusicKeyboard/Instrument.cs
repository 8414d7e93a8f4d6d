namespace MusicKeyboard
{
	/// <summary>
	/// An instrument made in a script: the factors of the harmonics of its tones.
	/// </summary>
	public class Instrument
	{
		private float[] m_fingerPrint;

		public Instrument(float[] fingerPrint)
		{
			m_fingerPrint = fingerPrint;
		}

		public float[] FingerPrint
		{
			get { return m_fingerPrint; }
		}
	}
}
