using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using ExpressionLib;
using Game.Script;

namespace Game
{
	/// <summary>
	/// Reads a game file and hands out the game logic of its levels in order.
	/// 
	/// Empty lines and lines starting with # are skipped. A game file holds script types and
	/// levels; each ends with a line "end".
	/// 
	///		script shooter
	///			quarino player
	///			sound bang
	///			number speed 5
	///			variable score number 0
	///			doNextStep
	///				score = score + 1
	///			end
	///		end
	///		
	///		level shooter "First level"
	///			player "player.quarino"
	///			bang "bang.wav"
	///		end
	///		
	///		level fish "Fish level"
	///			background "sea.quarino"
	///			...
	///		end
	///		
	/// A script type declares its input parameters (quarino, sound, number name default), its
	/// variables (variable name type [init], the type being one of array, point_collection, text,
	/// number, point, rectangle, quarino) and up to four script blocks: loadLevel, doNextStep,
	/// mouseDown and mouseUp. A level names a built-in type (fish, car) or a script type, and its
	/// title; its lines are read by the level itself.
	/// 
	/// The statements of a script block are:
	/// 
	///		name = expression
	///		if condition / elseif condition / else / end
	///		foreach item in array / end
	///		load / end			(holding lines "quarino variable" and "sound name")
	///		play / end			(holding lines "sound name" and "repeatSound name")
	///		use figure / end		(holding assignments)
	///		placement figure / end	(holding Offset, Rotate, Scale and Shear assignments)
	///		put figure parent container
	///		insideDrawOrder figure parent container
	///		copyIntoArray figure array positions
	///		endLevel, levelEnd, restartLevel, return
	/// </summary>
	public class GameParser
	{
		private static Regex m_assignExp = new Regex( @"^([A-Za-z_][\w\.]*)\s*=(?!=)(.*)$" );

		private string m_workingDirectory;
		private ArrayList m_levels = new ArrayList();
		private Hashtable m_scripts = new Hashtable();
		private int m_currentLevel = 0;
		private Calculator m_calc = new Calculator();
		private TextReader m_reader;
		private int m_lineNumber = 0;

		/// <summary>
		/// Reads the whole game file. File names in it are relative to the file's folder. Any error
		/// throws an exception naming the line.
		/// </summary>
		public GameParser( string fileName )
		{
			m_workingDirectory = Path.GetDirectoryName( Path.GetFullPath( fileName ) );
			m_reader = new StreamReader( fileName );
			try
			{
				Parse();
			}
			finally
			{
				m_reader.Close();
				m_reader = null;
			}
			if( m_levels.Count == 0 )
			{
				throw new Exception( "The game has no levels: " + fileName );
			}
		}

		public string WorkingDirectory
		{
			get
			{
				return m_workingDirectory;
			}
		}

		public void SelectFirstLevel()
		{
			m_currentLevel = 0;
		}

		/// <summary>
		/// Creates a new game logic for the current level.
		/// </summary>
		public IGameLogic StartGame()
		{
			return ((ILevel)m_levels[m_currentLevel]).CreateGameLogic();
		}

		/// <summary>
		/// Moves on to the next level and starts it; after the last level the game starts over.
		/// </summary>
		public IGameLogic NextLevel()
		{
			m_currentLevel = ( m_currentLevel + 1 ) % m_levels.Count;
			return StartGame();
		}

		public string CurrentLevelTitle()
		{
			return ((ILevel)m_levels[m_currentLevel]).Name;
		}

		/// <summary>
		/// Strips the quotes from a quoted text; a text without quotes is returned trimmed.
		/// </summary>
		public static string ParseText( string text )
		{
			text = text.Trim();
			if( text.StartsWith( "\"" ) )
			{
				int end = text.IndexOf( '"', 1 );
				if( end == -1 )
				{
					throw new Exception( "Missing end quote: " + text );
				}
				return text.Substring( 1, end - 1 );
			}
			return text;
		}

		public float ParseFloat( string text )
		{
			try
			{
				return float.Parse( text.Trim() );
			}
			catch
			{
				throw new Exception( "Invalid number format: " + text );
			}
		}

		private void Parse()
		{
			try
			{
				string line;
				while( ( line = NextLine() ) != null )
				{
					string rest;
					string word = SplitWord( line, out rest );
					if( word == "script" )
					{
						ParseScript( rest );
					}
					else if( word == "level" )
					{
						ParseLevel( rest );
					}
					else
					{
						throw new Exception( "Expected script or level: " + line );
					}
				}
			}
			catch( Exception e )
			{
				throw new Exception( "Line " + m_lineNumber + ": " + e.Message, e );
			}
		}

		private void ParseScript( string name )
		{
			if( name == "" || m_scripts.Contains( name ) || name == "fish" || name == "car" )
			{
				throw new Exception( "Invalid or repeated script name: " + name );
			}
			ScriptLevel script = new ScriptLevel();
			script.Name = name;
			string line;
			while( ( line = NextLine() ) != "end" )
			{
				if( line == null )
				{
					throw new Exception( "Missing end of script " + name );
				}
				string rest;
				string word = SplitWord( line, out rest );
				string value;
				string param = SplitWord( rest, out value );
				if( word == "quarino" )
				{
					script.AddQuarinoParameter( rest );
				}
				else if( word == "sound" )
				{
					script.AddSoundParameter( rest );
				}
				else if( word == "number" )
				{
					script.AddNumberParameter( param, ParseFloat( value ) );
				}
				else if( word == "variable" )
				{
					ParseVariable( script.VariableManager, rest );
				}
				else if( word == "loadLevel" )
				{
					ParseStatements( null, script.LoadLevelManager );
				}
				else if( word == "doNextStep" )
				{
					ParseStatements( null, script.DoNextStepManager );
				}
				else if( word == "mouseDown" )
				{
					ParseStatements( null, script.MouseDownManager );
				}
				else if( word == "mouseUp" )
				{
					ParseStatements( null, script.MouseUpManager );
				}
				else
				{
					throw new Exception( "Unknown script command: " + line );
				}
			}
			// Every block is checked once all variables are known.
			script.LoadLevelManager.Validate( script.VariableManager );
			script.DoNextStepManager.Validate( script.VariableManager );
			script.MouseDownManager.Validate( script.VariableManager );
			script.MouseUpManager.Validate( script.VariableManager );
			m_scripts[name] = script;
		}

		/// <summary>
		/// Reads "name type [init]". Numbers and texts take their init value from the line, and an
		/// array starts empty; the other types start unset.
		/// </summary>
		private void ParseVariable( VariableManager variables, string line )
		{
			string rest;
			string name = SplitWord( line, out rest );
			string init;
			string typeName = SplitWord( rest, out init );
			if( name == "" || typeName == "" )
			{
				throw new Exception( "Expected variable name type [value]: " + line );
			}
			VariableManager.VARIABLE_TYPE type;
			try
			{
				type = (VariableManager.VARIABLE_TYPE)Enum.Parse( typeof( VariableManager.VARIABLE_TYPE ), typeName, true );
			}
			catch( ArgumentException )
			{
				throw new Exception( "Unknown variable type: " + typeName );
			}
			object value = null;
			if( type == VariableManager.VARIABLE_TYPE.NUMBER )
			{
				value = init == "" ? 0f : ParseFloat( init );
			}
			else if( type == VariableManager.VARIABLE_TYPE.TEXT )
			{
				value = ParseText( init );
			}
			else if( type == VariableManager.VARIABLE_TYPE.ARRAY )
			{
				value = new ArrayList();
			}
			variables.SetVariable( name, type, value );
		}

		private void ParseLevel( string line )
		{
			string title;
			string type = SplitWord( line, out title );
			ILevel level;
			if( type == "fish" )
			{
				level = new FishLevel();
			}
			else if( type == "car" )
			{
				level = new CarLevel();
			}
			else if( m_scripts.Contains( type ) )
			{
				level = ((ScriptLevel)m_scripts[type]).Copy();
			}
			else
			{
				throw new Exception( "Unknown level type: " + type );
			}
			level.Name = ParseText( title );

			while( ( line = NextLine() ) != "end" )
			{
				if( line == null )
				{
					throw new Exception( "Missing end of level " + level.Name );
				}
				if( !level.ParseLine( line, this ) )
				{
					throw new Exception( "Unknown level command: " + line );
				}
			}
			if( !level.IsComplete() )
			{
				// Required commands are the ones marked with *.
				string required = "";
				string[] commands = level.GetCommands();
				if( commands != null )
				{
					foreach( string command in commands )
					{
						if( command.StartsWith( "*" ) )
							required += " " + command.Substring( 1 );
					}
				}
				throw new Exception( "Level " + level.Name + " is incomplete. Required:" + required );
			}
			m_levels.Add( level );
		}

		/// <summary>
		/// Reads statements up to the closing "end", into the parent action or, at the top of a
		/// block, into the manager.
		/// </summary>
		private void ParseStatements( IAction parent, ScriptBlockManager manager )
		{
			string line;
			while( ( line = NextLine() ) != "end" )
			{
				if( line == null )
				{
					throw new Exception( "Missing end of block" );
				}
				string rest;
				string word = SplitWord( line, out rest );
				if( parent is IfAction && word == "elseif" )
				{
					((IfAction)parent).ElseIf( rest, m_calc );
					continue;
				}
				if( parent is IfAction && word == "else" )
				{
					((IfAction)parent).Else();
					continue;
				}
				IStatement statement = ParseStatement( line, parent );
				if( parent != null )
				{
					parent.AddStatement( statement );
				}
				else if( statement is IAction )
				{
					manager.AddAction( (IAction)statement );
				}
				else
				{
					throw new Exception( "Not an action: " + line );
				}
			}
		}

		private IStatement ParseStatement( string line, IAction parent )
		{
			Match assign = m_assignExp.Match( line );
			if( assign.Success )
			{
				return new AssignAction( assign.Groups[1].Value, assign.Groups[2].Value.Trim(), m_calc );
			}
			string rest;
			string word = SplitWord( line, out rest );
			// Load and play hold named parameters.
			if( parent is LoadAction || parent is PlayAction )
			{
				return new ParamStatement( word, rest );
			}
			IAction action;
			string[] args = rest == "" ? new string[0] : Regex.Split( rest, @"\s+" );
			switch( word )
			{
				case "if":
					action = new IfAction( rest, m_calc );
					ParseStatements( action, null );
					return action;
				case "foreach":
					if( args.Length != 3 || args[1] != "in" )
					{
						throw new Exception( "Expected foreach item in array: " + line );
					}
					action = new ForEachAction( args[2], args[0] );
					ParseStatements( action, null );
					return action;
				case "load":
					action = new LoadAction();
					ParseStatements( action, null );
					return action;
				case "play":
					action = new PlayAction();
					ParseStatements( action, null );
					return action;
				case "use":
					action = new UseAction( rest );
					ParseStatements( action, null );
					return action;
				case "placement":
					action = new SetPlacementAction( rest );
					ParseStatements( action, null );
					return action;
				case "put":
					CheckArguments( args, 3, line );
					return new PutAction( args[0], args[1], args[2] );
				case "insideDrawOrder":
					CheckArguments( args, 3, line );
					return new InsideDrawOrderAction( args[0], args[1], args[2] );
				case "copyIntoArray":
					CheckArguments( args, 3, line );
					return new CopyIntoArrayAction( args[0], args[1], args[2] );
				case "endLevel":
					return new EndLevelAction();
				case "levelEnd":
					return new LevelEndAction();
				case "restartLevel":
					return new RestartLevelAction();
				case "return":
					return new ReturnAction();
			}
			throw new Exception( "Unknown statement: " + line );
		}

		private static void CheckArguments( string[] args, int count, string line )
		{
			if( args.Length != count )
			{
				throw new Exception( "Expected " + count + " arguments: " + line );
			}
		}

		/// <summary>
		/// The next line that is neither empty nor a comment, trimmed; null at the end of the file.
		/// </summary>
		private string NextLine()
		{
			string line;
			while( ( line = m_reader.ReadLine() ) != null )
			{
				m_lineNumber++;
				line = line.Trim();
				if( line != "" && !line.StartsWith( "#" ) )
				{
					return line;
				}
			}
			return null;
		}

		private static string SplitWord( string line, out string rest )
		{
			line = line.Trim();
			int index = line.IndexOfAny( new char[] { ' ', '\t' } );
			if( index == -1 )
			{
				rest = "";
				return line;
			}
			rest = line.Substring( index ).Trim();
			return line.Substring( 0, index );
		}
	}
}
