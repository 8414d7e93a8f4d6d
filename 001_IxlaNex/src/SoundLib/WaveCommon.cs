using System;

namespace SoundLib
{
	public enum WaveFormats : int
	{
		Pcm = 0x0001, //PCM.
		Adpcm = 0x0002,	// ADPCM
		/// <summary>
		/// Float samples range from -1 to 1, so they must be scaled before being written as 16-bit
		/// PCM.
		/// </summary>
		Float = 0x0003	// PCM with floats ranging between -1 and 1 instead of shorts,
	}

	/// <summary>
	/// data points to size bytes of unmanaged audio buffer, valid only while the handler runs.
	/// </summary>
	public delegate void BufferDoneEventHandler(IntPtr data, int size);
	public delegate void BufferFillEventHandler(IntPtr data, int size);

	public interface IVolumeController
	{
		/// <summary>
		/// Scales the samples in buffer in place for the time span timeStart to timeEnd, reading
		/// the layout from format.
		/// </summary>
		void ApplyVolumePan(float[] buffer, float timeStart, float timeEnd, WaveFormat format);
		bool IsActive {get;}
	}

}
