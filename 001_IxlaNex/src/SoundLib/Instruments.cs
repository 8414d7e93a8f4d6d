namespace SoundLib
{
	/// <summary>
	/// Instrument sounds as the factors of the harmonics of a tone, the fundamental first.
	/// </summary>
	public class Instruments
	{
		public static readonly float[] ELECTRONIC_PIANO = { 1f, 0.5f, 0.25f, 0.12f, 0.06f };
		public static readonly float[] FLØYTE = { 1f, 0.1f, 0.05f };
		public static readonly float[] GUITAR_LIKE = { 1f, 0.7f, 0.5f, 0.35f, 0.2f, 0.1f };
		public static readonly float[] GURGLING = { 0.3f, 1f, 0.2f, 0.8f, 0.1f, 0.6f };
		public static readonly float[] OBOE = { 0.4f, 0.9f, 1f, 0.6f, 0.4f, 0.2f };
		public static readonly float[] ORGEL = { 1f, 1f, 0.6f, 0.6f, 0.3f, 0.3f, 0.15f, 0.15f };
		public static readonly float[] STRANGE1 = { 1f, 0f, 0.7f, 0f, 0.5f, 0f, 0.3f };
		public static readonly float[] TREKKSPILL = { 1f, 0.8f, 0.7f, 0.5f, 0.45f, 0.3f, 0.2f };
		public static readonly float[] TRUMPET_1 = { 0.6f, 1f, 0.9f, 0.7f, 0.5f, 0.35f, 0.2f, 0.1f };
	}
}
