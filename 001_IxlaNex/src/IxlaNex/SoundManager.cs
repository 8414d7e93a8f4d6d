using System.IO;
using IxlaNex;
using SoundLib;

namespace IxlaNex
{
	public class SoundManager
	{
		private WaveFormat m_waveFormat;
		private StickmanDocument m_document;
		private FramePlayer m_player;
		private MixStream m_outStream = null;

		public SoundManager(StickmanDocument document)
		{
			// Fixed output format: 44100 Hz, 16-bit, 2 channels. At 4 bytes per sample frame this
			// is 176400 bytes per second.
			m_waveFormat = new WaveFormat(44100, 16, 2);
			m_document = document;
		}

		public bool HasSound
		{
			get {return m_document.SoundListItems.Count > 0;}
		}

		// Create sound stream as mix of all sound tracks
		private MixStream CreateStream()
		{
			// Create sound source stream
			string [] soundTrackNames = m_document.GetSoundTrackManagers();
			Stream [] streams = new Stream[soundTrackNames.Length];
			int i=0;
			SoundTrackManager stm;
			SoundListItem sound;
			// Track names and SoundListItems share keys, so each track's stream sits at the same
			// index as its name.
			foreach(string s in soundTrackNames)
			{
				stm = m_document.GetSoundTrackManager(s);
				sound = (SoundListItem)m_document.SoundListItems[s];
				streams[i] = stm.GetStream(sound, m_waveFormat);
				i++;
			}
			MixStream outStream = new MixStream(streams, m_waveFormat);

			return outStream;
		}

		// Create a sound stream
		private MixStream CreateStream(string sound)
		{
			// Create sound source stream
			Stream [] streams = new Stream[1];
			SoundTrackManager stm = m_document.GetSoundTrackManager(sound);
			SoundListItem slitem = (SoundListItem)m_document.SoundListItems[sound];
			streams[0] = stm.GetStream(slitem, m_waveFormat);
			MixStream outStream = new MixStream(streams, m_waveFormat);

			return outStream;
		}

		// Create a stream convertion object of the sound
		public ConvertFormatStream CreateBaseStream(string sound)
		{
			SoundTrackManager stm = m_document.GetSoundTrackManager(sound);
			SoundListItem slitem = (SoundListItem)m_document.SoundListItems[sound];
			return stm.GetBaseStream(slitem, m_waveFormat);
		}

		// Render the whole sound track as the specified portion into a file
		public void Render(string file, int startFrame, int frameLength)
		{
			// Create truncates any existing file, so when rendering over a longer existing file no
			// old tail bytes remain after the new data.
			FileStream fs = new FileStream(file, FileMode.Create);
			FrameWriter outWriter = new FrameWriter(fs, m_waveFormat);
			// The header is written before any data, so the writer must be able to produce it
			// without the data length known in advance.
			outWriter.WriteHeader();
			MixStream mstream = CreateStream();
			outWriter.WriteWaveData(mstream, startFrame, frameLength);
			fs.Close();
		}

		// Play all sound track from the specified portion as the whole
		public void Play(int startFrame, int frameLength)
		{
			// Returns early when there are no tracks, so no empty mix is created.
			if (m_document.GetSoundTrackManagers().Length == 0) 
			{
				return;
			}
			// Setup from scratch
			m_outStream = CreateStream();
			try
			{
				// One player is created lazily and reused for every later Play call.
				if (m_player == null)
				{
					m_player = new FramePlayer(m_waveFormat);
				}
				m_player.OpenStream(m_outStream);
				m_player.PlayFrame(startFrame, frameLength);
			}
			catch
			{
				
			}
		}

		// Play a sound as the specified portion
		public void Play(string sound, int startFrame, int frameLength)
		{
			// Setup from scratch
			m_outStream = CreateStream(sound);
			try
			{
				if (m_player == null)
				{
					m_player = new FramePlayer(m_waveFormat);
				}
				m_player.OpenStream(m_outStream);
				m_player.PlayFrame(startFrame, frameLength);
			}
			catch
			{
				
			}
		}

		// Play a sound stream obtained by mixing several sounds
		public void Play(MixStream stream, int startFrame, int frameLength)
		{
			try
			{
				if (m_player == null)
				{
					m_player = new FramePlayer(m_waveFormat);
				}
				m_player.OpenStream(stream);
				m_player.PlayFrame(startFrame, frameLength);
			}
			catch
			{
				
			}
		}

		// Early stop the sound playing
		public void Stop()
		{
			if (m_player != null)
			{
				m_player.Stop();
			}
		}

		// To call before exit, to release resources that are not freed by the player destructor
		public void CleanUp()
		{
			if (m_player != null)
			{
				m_player.CleanUp();
			}
		}
	}
}
