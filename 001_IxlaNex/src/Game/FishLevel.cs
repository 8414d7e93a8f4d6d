/*
 * Collects a fish level's settings from keyword lines and copies them into a new FishGameLogic.
 * Four numeric tuning values have defaults. The seven file names are required, and IsComplete
 * reports false until every one of them is set.
 */
using System;

namespace Game
{
	/// <summary>
	/// Summary description for FishLevel.
	/// </summary>
	public class FishLevel : ILevel
	{
		string m_name;

		/// <summary>
		/// These defaults match those in FishGameLogic and the ones GetCommands lists.
		/// </summary>
		float m_upDownSpeed = 10f;
		float m_speed = 5f;

		float m_foodDistance = 40f;
		float m_trapDistance = 30f;

		string m_backgroundFile = null;
		string m_foodFile = null;
		string m_trapFile = null;
		string m_fishFile = null;

		string m_eatSoundFile = null;
		string m_musicSoundFile = null;
		string m_fadeEffectFile = null;

		public FishLevel()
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
			// Numeric values go through ParseFloat and file names through GameParser.ParseText.
			if (line.StartsWith("upDownSpeed ")) 
			{
				line = line.Substring("upDownSpeed ".Length);
				m_upDownSpeed = parser.ParseFloat(line);
				return true;
			}
			if (line.StartsWith("speed ")) 
			{
				line = line.Substring("speed ".Length);
				m_speed = parser.ParseFloat(line);
				return true;
			}
			if (line.StartsWith("foodDistance ")) 
			{
				line = line.Substring("foodDistance ".Length);
				m_foodDistance = parser.ParseFloat(line);
				return true;
			}
			if (line.StartsWith("trapDistance ")) 
			{
				line = line.Substring("trapDistance ".Length);
				m_trapDistance = parser.ParseFloat(line);
				return true;
			}
			if (line.StartsWith("background "))
			{
				line = line.Substring("background ".Length);
				m_backgroundFile = GameParser.ParseText(line);
				return true;
			} 
			// Because the prefix includes the space, a foodDistance line cannot match this test.
			if (line.StartsWith("food "))
			{
				line = line.Substring("food ".Length);
				m_foodFile = GameParser.ParseText(line);
				return true;
			}
			if (line.StartsWith("fadeEffect ")) 
			{
				line = line.Substring("fadeEffect ".Length);
				m_fadeEffectFile = GameParser.ParseText(line);
				return true;
			}
			if (line.StartsWith("trap "))
			{
				line = line.Substring("trap ".Length);
				m_trapFile = GameParser.ParseText(line);
				return true;
			}
			if (line.StartsWith("fish ")) 
			{
				line = line.Substring("fish ".Length);
				m_fishFile = GameParser.ParseText(line);
				return true;
			}

			// The sound files are loaded in LoadLevel under the names eat and music.
			if (line.StartsWith("eatSound ")) 
			{
				line = line.Substring("eatSound ".Length);
				m_eatSoundFile = GameParser.ParseText(line);
				return true;
			}

			if (line.StartsWith("musicSound ")) 
			{
				line = line.Substring("musicSound ".Length);
				m_musicSoundFile = GameParser.ParseText(line);
				return true;
			}
			
			// Unrecognised lines return false and leave every setting unchanged.
			return false;
		}

		public bool IsComplete() 
		{
			// Every file setting is required, including both sounds, because LoadLevel loads and
			// plays them without checking for null.
			if (m_backgroundFile == null) return false;
			if (m_foodFile == null) return false;
			if (m_trapFile == null) return false;
			if (m_fishFile == null) return false;
			if (m_fadeEffectFile == null) return false;
			if (m_eatSoundFile == null) return false;
			if (m_musicSoundFile == null) return false;

			return true;
		}

		public string[] GetCommands() 
		{
			// A leading * marks the commands IsComplete requires.
			string[] commands = {"upDownSpeed [number] (default is 10)",
								 "speed [number] (default is 5)",
								 "foodDistance [number] (default is 40)",
								 "trapDistance [number] (default is 30)",
								 "*background \"filename\"",
								 "*food \"filename\"",
								 "*trap \"filename\"",
								 "*fish \"filename\"",
								 "*fadeEffect \"filename\"",
								 "*eatSound \"filename\"",
								 "*musicSound \"filename\""};

			return commands;
		}

		public IGameLogic CreateGameLogic() 
		{
			// Settings are copied through properties, so later changes to this level object do not
			// reach the returned logic.
			FishGameLogic logic = new FishGameLogic();
			logic.UpDownSpeed = m_upDownSpeed;
			logic.Speed = m_speed;
			logic.FoodDistance = m_foodDistance;
			logic.TrapDistance = m_trapDistance;;

			logic.BackgroundFile = m_backgroundFile;
			logic.FoodFile = m_foodFile;
			logic.TrapFile = m_trapFile;
			logic.FishFile = m_fishFile;

			logic.FadeEffectFile = m_fadeEffectFile;
			logic.EatSoundFile = m_eatSoundFile;
			logic.MusicSoundFile = m_musicSoundFile;;

			return logic;
		}
		#endregion
	}
}
