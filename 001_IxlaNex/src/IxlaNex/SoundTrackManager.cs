using System.Drawing;
using System.IO;

using SoundLib;

namespace IxlaNex
{
	/// <summary>
	/// The timing of one sound: a speaker key starts the sound at its frame, volume keys give pan
	/// and volume, blended between keys, which the track applies to its stream. A new track starts
	/// its sound at frame 0.
	/// </summary>
	public class SoundTrackManager : IVolumeController
	{
		private TrackKeys m_speaker;
		private TrackKeys m_volume;

		/// <summary>
		/// The speaker or the volume keys of a track, kept as a frame manager of their own.
		/// </summary>
		private class TrackKeys : FrameManagerBase
		{
			private STICKMAN_TOOL_TYPE m_toolType;

			public TrackKeys(string name, STICKMAN_TOOL_TYPE toolType) : base(name)
			{
				m_toolType = toolType;
			}

			public override STICKMAN_TOOL_TYPE ToolType
			{
				get { return m_toolType; }
			}

			protected override Color KeyColor
			{
				get { return m_toolType == STICKMAN_TOOL_TYPE.SPEAKER ? Color.Goldenrod : Color.Olive; }
			}

			protected override IVariable DefaultValue()
			{
				if (m_toolType == STICKMAN_TOOL_TYPE.SPEAKER)
					return new SpeakerKey();
				return new VolumeKey();
			}

			protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
			{
				if (m_toolType == STICKMAN_TOOL_TYPE.SPEAKER)
					return from.Copy();
				VolumeKey a = (VolumeKey)from;
				VolumeKey b = (VolumeKey)to;
				VolumeKey result = new VolumeKey();
				result.Pan = Lerp(a.Pan, b.Pan, amount);
				result.Volume = Lerp(a.Volume, b.Volume, amount);
				return result;
			}

			protected override FrameManagerBase CreateEmpty()
			{
				return new TrackKeys(PathKey, m_toolType);
			}
		}

		public SoundTrackManager(string name)
		{
			m_speaker = new TrackKeys(name, STICKMAN_TOOL_TYPE.SPEAKER);
			m_volume = new TrackKeys(name, STICKMAN_TOOL_TYPE.VOLUME);
			m_speaker.AddKey(0);
		}

		public IFrameManager Speaker
		{
			get { return m_speaker; }
		}

		public IFrameManager Volume
		{
			get { return m_volume; }
		}

		public KeyFrameCollection SpeakerKeyFrames
		{
			get { return m_speaker.KeyFrames; }
		}

		public KeyFrameCollection VolumeKeyFrames
		{
			get { return m_volume.KeyFrames; }
		}

		public void StartTempVolumeKey(int time)
		{
			m_volume.StartTempKey(time);
		}

		public VolumeKey VolumeAt(float time)
		{
			return (VolumeKey)m_volume.VariableAt(time);
		}

		/// <summary>
		/// The sound in the given format, read from its start.
		/// </summary>
		public ConvertFormatStream GetBaseStream(SoundListItem sound, WaveFormat format)
		{
			return new ConvertFormatStream(sound.Stream, format);
		}

		/// <summary>
		/// The whole track: the sound starts again at every speaker key, at 25 frames a second.
		/// Each start reads the file on its own, so starts may overlap.
		/// </summary>
		public Stream GetStream(SoundListItem sound, WaveFormat format)
		{
			OffsetStream stream = new OffsetStream(format, this);
			bool first = true;
			foreach (KeyFrame key in m_speaker.KeyFrames)
			{
				ConvertFormatStream source = first || !File.Exists(sound.Filename)
					? GetBaseStream(sound, format)
					: new ConvertFormatStream(new WaveStream(sound.Filename), format);
				first = false;
				long offset = (long)key.Time * format.nAvgBytesPerSec / 25;
				stream.AddNode(new OffsetStream.OffsetStreamNode(source, offset));
			}
			return stream;
		}

		public bool IsActive
		{
			get { return m_volume.KeyFrames.Count > 0; }
		}

		/// <summary>
		/// Scales the samples by the keyed volume, blended across the block; with two channels a
		/// pan below 0 turns the right one down and above 0 the left one.
		/// </summary>
		public void ApplyVolumePan(float[] buffer, float timeStart, float timeEnd, WaveFormat format)
		{
			int channels = format.nChannels;
			int frames = buffer.Length / channels;
			VolumeKey start = (VolumeKey)VolumeAt(timeStart * 25).Copy();
			VolumeKey end = VolumeAt(timeEnd * 25);
			for (int i = 0; i < frames; i++)
			{
				float amount = (float)i / frames;
				float volume = start.Volume + (end.Volume - start.Volume) * amount;
				float pan = start.Pan + (end.Pan - start.Pan) * amount;
				for (int c = 0; c < channels; c++)
				{
					float gain = volume;
					if (channels == 2)
						gain *= c == 0 ? System.Math.Min(1, 1 - pan) : System.Math.Min(1, 1 + pan);
					buffer[i * channels + c] *= gain;
				}
			}
		}
	}
}
