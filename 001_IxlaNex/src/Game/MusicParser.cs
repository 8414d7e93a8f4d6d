using System;
using System.Collections;
using System.IO;
using SoundLib;

namespace Game
{
	/// <summary>
	/// Contains a music parser, which is used to compile music for use in games.
	/// 
	/// The musical parser can generate a sound wave file from a text containing music commands.
	/// 
	/// A tone line holds an optional base tone (for instance C4) followed by a space and a sequence
	/// of tones. Each tone is a digit or one of the letters A to J, giving the offset from the base tone.
	/// 
	/// A - character lengthens the previous tone by one beat. A , character ends the previous tone and
	/// adds a beat of silence. The | character is ignored. In other words:
	/// 
	///		C4 0--4-7
	///		
	/// Tone lines that follow each other are played at the same time. An empty line starts a new part,
	/// which is played after the previous one.
	/// 
	/// Lines starting with # are comments. The instrument can be changed with a line such as:
	/// 
	///		instrument piano
	///		
	/// Other commands are "speed n" (beat length in milliseconds), "clear" (drops all previous parts)
	/// and "skip" (stops reading the rest of the text).
	/// </summary>
	public class MusicParser
	{
		/// <summary>
		/// Start and Length are in ticks. One tick lasts m_speed milliseconds, so with speed 100 a
		/// Length of 3 plays for 0.3 seconds.
		/// </summary>
		private class SoundNode
		{
			public float[] Instrument;
			public float Frequency; // The frequency used by the SoundNode
			public int Start = 0; // Start time tone measured in ticks
			public int Length = 1; // Duration of tone measured in ticks
		}

		private class Part
		{
			public int Start = 0;
			public int Length = 0;
			public ArrayList Nodes = new ArrayList();
		}

		private ArrayList m_parts = new ArrayList();
		private int m_speed = 100;

		/// <summary>
		/// Initializes the music parser using a string containing music commands. Each line in the string
		/// represents an individual sequence where individual tones are played at the same time.
		/// </summary>
		/// <param name="music">String containing music parser commands.</param>
		public MusicParser( string music )
		{
			// Piano is the default. The instrument and base tone carry over from line to line
			// until they are changed.
			float[] ins = SoundLib.Instruments.ELECTRONIC_PIANO;
			string baseTone = "C4";
			string[] parts = music.Split( '\n' );

			// start stays 0, so every tone line in a part begins at tick 0. This is what makes
			// consecutive lines play at the same time.
			int start = 0;
			int maxLen = 0;
			Part part = new Part();
			foreach( string serie in parts )
			{
				string serie2 = serie.Trim();
				if( serie2.StartsWith( "#" ) )
				{
					// Comment line - ignore
				}
				else
				if( serie2.StartsWith( "speed " ) )
				{
					// Set the speed of the composition. This is smaller values, the faster the score
					// will be played.
					serie2 = serie2.Substring( "speed ".Length ).Trim();
					// Speed is stored once for the whole score; the last speed line is used for
					// every part, including parts read before it.
					m_speed = int.Parse( serie2 );
				}
				else
				if( serie2.StartsWith( "instrument " ) )
				{
					// Change instrument for the rest of the composition.
					serie2 = serie2.Substring( "instrument ".Length ).Trim();
					// An unrecognised instrument name leaves the current instrument unchanged.
					if( serie2 == "guitar" )
					{
						ins = SoundLib.Instruments.GUITAR_LIKE;
					}
					else if( serie2 == "piano" )
					{
						ins = SoundLib.Instruments.ELECTRONIC_PIANO;
					}
					else if( serie2 == "flute" )
					{
						ins = SoundLib.Instruments.FLØYTE;
					}
					else if( serie2 == "gurgle" )
					{
						ins = SoundLib.Instruments.GURGLING;
					}
					else if( serie2 == "oboe" )
					{
						ins = SoundLib.Instruments.OBOE;
					}
					else if( serie2 == "orgel" )
					{
						ins = SoundLib.Instruments.ORGEL;
					}
					else if( serie2 == "strange1" )
					{
						ins = SoundLib.Instruments.STRANGE1;
					}
					else if( serie2 == "trekkspill" )
					{
						ins = SoundLib.Instruments.TREKKSPILL;
					}
					else if( serie2 == "trumpet" )
					{
						ins = SoundLib.Instruments.TRUMPET_1;
					}
				}
				else
				if( serie2.Equals( "clear" ) )
				{
					// Clear all previous parts. Useful when testing a score in an editor and
					// the score isn't supposed to be played in its entirety.
					m_parts.Clear();
					part = new Part();
				}
				else
				if( serie2.Equals( "skip" ) ) break;
				else
				if( serie2 != "" )
				{
					int index = serie2.IndexOf( ' ' );
					// Without a space, the line has no base tone and the previous base tone is
					// reused.
					if( index != -1 )
					{
						baseTone = serie2.Substring( 0, index );
						serie2 = serie2.Substring( index ).Trim();
					}
					int read = ParseTones( serie2, start, SoundLib.Tones.KeyIndex( baseTone ), ins, part.Nodes );
					// A part lasts as long as its longest line. For "0--4-7" that is 6 ticks.
					if( read > maxLen ) maxLen = read;
				}
				else
				{
					// Empty line: Start a new part
					m_parts.Add( part );
					// The part is added to the list before its Length is set, which works because
					// the list holds a reference to the same object.
					part.Length = maxLen;

					part = new Part();
					maxLen = 0;
				}
			}
			// The last part has no empty line after it, so it is added here. Several empty lines
			// in a row add empty parts that have zero length.
			m_parts.Add( part );
			part.Length = maxLen;
			maxLen = 0;
		}

		/// <summary>
		/// Parses tone sequences (tones played at the same time) and adds them to the sound node list.
		/// </summary>
		/// <param name="tones">The tones to parse.</param>
		/// <param name="start">The starting tick for the tones.</param>
		/// <param name="baseToneIndex">The base tone index</param>
		/// <param name="instrument">Instrument of tones</param>
		/// <param name="nodes">List of SoundNodes in which to add parsed tones.</param>
		/// <returns>The number of ticks read.</returns>
		private int ParseTones( string tones, int start, int baseToneIndex, float[] instrument, ArrayList nodes )
		{
			int read = 0;
			SoundNode node = null;
			for( int pos = 0; pos < tones.Length; pos++ ) // Loop through all characters
			{
				char c = tones[pos];
				// Each '-' and ',' advances the tick counter just as a tone does, so every
				// character except '|' uses exactly one tick.
				if( c == '-' ) // A pause - add one tick / beat of length to previous tone
				{
					if( node != null ) node.Length++;
					read++;
				}
				else if( c == ',' ) // Ends the previous tone and adds one tick of silence.
				{
					if( node != null ) nodes.Add( node );
					node = null;
					read++;
				}
				else if( c == '|' )
				{
					// ignore
				}
				else // Something else - a tone
				{
					if( node != null ) nodes.Add( node );

					node = new SoundNode();
					
					#region translate char to index
					int toneIndex;
					// The letters map to 10–15 and then 17–20; the index 16 is never produced.
					if( c == 'A' )
						toneIndex = 10;
					else if( c == 'B' )
						toneIndex = 11;
					else if( c == 'C' )
						toneIndex = 12;
					else if( c == 'D' )
						toneIndex = 13;
					else if( c == 'E' )
						toneIndex = 14;
					else if( c == 'F' )
						toneIndex = 15;
					else if( c == 'G' )
						toneIndex = 17;
					else if( c == 'H' )
						toneIndex = 18;
					else if( c == 'I' )
						toneIndex = 19;
					else if( c == 'J' )
						toneIndex = 20;
					else
						toneIndex = int.Parse( c.ToString() );
					#endregion

					// The base tone index plus the offset must stay inside Tones.KEYS, otherwise
					// the lookup throws an exception.
					node.Frequency = Tones.KEYS[baseToneIndex + toneIndex];
					node.Instrument = instrument;
					node.Start = start + read;
					node.Length = 1;
					read++;
				}
			}
			if( node != null ) nodes.Add( node );
			return read;
		}

		/// <summary>
		/// The duration of the music - measured in seconds.
		/// </summary>
		public float LengthInSeconds
		{
			get
			{
				int len = 0; // Total duration of all parts

				// Add up the length of all parts
				foreach( Part part in m_parts )
				{
					len += part.Length;
				}

				// Example: with 40 ticks in total at speed 100, the length is 40 × 100 / 1000 = 4
				// seconds.
				return len * m_speed / (1000.0f); // Convert to seconds.
			}
		}

		/// <summary>
		/// Generates a music sound byte stream and saves it to a file.
		/// </summary>
		/// <param name="outputFile">File to save music sound to.</param>
		/// <param name="format">The wave encoding format to be used. 44khz stereo 16 bit is a nice one...</param>
		public void Generate( string outputFile, WaveFormat format )
		{
			// Create and init output file.
			FileStream fs = new FileStream( outputFile, FileMode.OpenOrCreate );
			RecordWriter rw = new RecordWriter( fs, format );
			rw.WriteHeader();

			// buffer in which to generated sound to gets temporarely stored
			byte[] buf = new byte[1024];

			// Loop through all different parts - ie. different voices
			foreach( Part part in m_parts )
			{
				// Array with all streams that makes up this voice
				Stream[] streams = new Stream[part.Nodes.Count];

				int i = 0;
				// Loop through all tones in this voice
				foreach( SoundNode node in part.Nodes )
				{
					// Create a stream for generating the tone
					FloatStream a = (FloatStream)Tones.CreateToneStream( node.Frequency, 0.2f, 0.0f, format, node.Instrument );

					// Create a stream that determines when / for how long the tone should be played
					streams[i] = new NoteStream( format, a, node.Start * m_speed / (1000.0f), node.Length * m_speed / (1000.0f) - 0.01f );
					i++;
				}

				// Create a stream that will mix all streams together
				MixStream m = new MixStream( streams, format );

				// Parts are written one after another. Example: 6 ticks at speed 100 and 176400
				// bytes per second gives 0.6 s, which is 105840 bytes.
				long wavelength = (long)(part.Length * m_speed / (1000.0f) * format.nAvgBytesPerSec);
				long pos = 0;

				// Data is written in whole 1024-byte buffers, so each part can run up to 1023
				// bytes past its computed length.
				while( pos < wavelength )
				{
					// Update buffer content
					m.Read( buf, 0, buf.Length );

					// Save current content to file
					rw.WriteWaveData( buf, 0, buf.Length );

					pos += buf.Length;
				}
			}

			//Close file.
			rw.Close();
		}
	}
}
