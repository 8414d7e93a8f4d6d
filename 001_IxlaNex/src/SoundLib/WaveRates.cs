namespace SoundLib {
	/// <summary>
	/// Common rates used in waveforms
	/// </summary>
	public enum WaveRates {
		/// <summary>
		/// Values are samples per second, so casting a member to int gives the rate directly, e.g.
		/// 44100.
		/// </summary>
		R8000 = 8000,
		R11025 = 11025,
		R12000 = 12000,
		R16000 = 16000,
		R22050 = 22050,
		R24000 = 24000,
		R32000 = 32000,
		R44100 = 44100,
		R48000 = 48000
	}
}
