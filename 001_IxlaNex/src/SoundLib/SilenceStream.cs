namespace SoundLib
{
	/// <summary>
	/// A wave stream without sound: 44100 Hz, 16 bit stereo and no data. It stands where a sound
	/// file is missing, and mixes in as silence.
	/// </summary>
	public class SilenceStream : WaveStream
	{
		public SilenceStream() : base(new WaveFormat(44100, 16, 2))
		{
		}
	}
}
