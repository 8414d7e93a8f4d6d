/*
 * Collects a car level's settings from keyword lines and hands them to a new CarGameLogic.
 * ParseLine matches a keyword prefix and stores the rest of the line as a file name, or as a
 * number for seconds. It returns false for any other line. IsComplete checks that the five
 * required files were given.
 */
using System;

namespace Game
{
	/// <summary>
	/// Summary description for CarLevel.
	/// </summary>
	public class CarLevel : ILevel
	{
		string m_name;

		string m_trackFile;
		string m_carFile;
		string m_lapsFile;
		string m_finalLapFile;
		string m_musicFile;
		string m_startMusicFile;
		string m_timeFile;
		/// <summary>
		/// Race time limit in seconds; it stays 120 unless a seconds line sets it.
		/// </summary>
		int m_seconds = 120;

		public CarLevel()
		{
		}

		#region ILevel Members

		public string Name
		{
			get 
			{
				return m_name;
			}
			set 
			{
				m_name = value;
			}
		}

		public bool ParseLine(string line,GameParser parser)
		{
			// Each keyword includes its trailing space, so only a whole keyword followed by a
			// value matches.
			if (line.StartsWith("track "))
			{
				line = line.Substring("track ".Length);
				line = GameParser.ParseText(line).Trim();
				m_trackFile = line;
				return true;
			}
			if (line.StartsWith("car ")) 
			{
				line = line.Substring("car ".Length);
				line = GameParser.ParseText(line).Trim();
				m_carFile = line;
				return true;
			}
			if (line.StartsWith("laps ")) 
			{
				line = line.Substring("laps ".Length);
				line = GameParser.ParseText(line).Trim();
				m_lapsFile = line;
				return true;
			}
			if (line.StartsWith("text ")) 
			{
				line = line.Substring("text ".Length);
				line = GameParser.ParseText(line).Trim();
				// The text keyword supplies the finalLap figure's file, which CarGameLogic uses
				// for countdown, lap and finish messages.
				m_finalLapFile = line;
				return true;
			}
			if (line.StartsWith("music ")) 
			{
				line = line.Substring("music ".Length);
				line = GameParser.ParseText(line).Trim();
				m_musicFile = line;
				return true;
			}
			if (line.StartsWith("startMusic ")) 
			{
				line = line.Substring("startMusic ".Length);
				line = GameParser.ParseText(line).Trim();
				m_startMusicFile = line;
				return true;
			}
			if (line.StartsWith("time ")) 
			{
				line = line.Substring("time ".Length);
				line = GameParser.ParseText(line).Trim();
				m_timeFile = line;
				return true;
			}
			if (line.StartsWith("seconds ")) 
			{
				line = line.Substring("seconds ".Length);
				// The value is parsed as a float and truncated, e.g. "seconds 90.7" gives 90.
				m_seconds = (int)parser.ParseFloat(line);
				return true;
			}
			return false;
		}

		public bool IsComplete()
		{
			// music and startMusic are optional and may stay null; CarGameLogic checks them before
			// loading sounds.
			if (m_trackFile == null) return false;
			if (m_carFile == null) return false;
			if (m_lapsFile == null) return false;
			if (m_finalLapFile == null) return false;
			if (m_timeFile == null) return false;
			return true;
		}

		public string[] GetCommands() 
		{
			// Entries starting with * are the ones IsComplete requires.
			string[] commands = {"*track \"filename\"",
								 "*car \"filename\"",
								 "*laps \"filename\"",
								 "*text \"filename\"",
								 "*time \"filename\"",
								 "music \"filename\"",
								 "startMusic \"filename\"",
								 "seconds [number] (default is 120)"};
			return commands;
		}

		public IGameLogic CreateGameLogic() 
		{
			return new CarGameLogic(m_trackFile,m_carFile,m_lapsFile,m_finalLapFile,m_musicFile,m_startMusicFile,m_timeFile,m_seconds);
		}
		#endregion
	}
}
