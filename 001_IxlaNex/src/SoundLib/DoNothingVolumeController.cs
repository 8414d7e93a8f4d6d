namespace SoundLib
{
	/// <summary>
	/// Volume controller that leaves every sample as it is.
	/// </summary>
	public class DoNothingVolumeController : IVolumeController
	{
		public void ApplyVolumePan(float[] buffer, float timeStart, float timeEnd, WaveFormat format)
		{
		}

		public bool IsActive
		{
			get { return false; }
		}
	}
}
