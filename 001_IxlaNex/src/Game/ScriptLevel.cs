using System;
using System.Collections;
using System.IO;

namespace Game
{
	/// <summary>
	/// This level subclass implements in-game scripting of game code, and is thus very powerful.
	/// Now we're talking.
	/// 
	/// The GameParser can parse a number of game scripting blocks, which are added to different
	/// ScriptBlockManagers:
	/// 
	///		LoadLevelManager
	///		DoNextStepManager
	///		MouseDownManager
	///		MouseUpManager
	///		
	/// These each contain a scriptblock for scripting of different aspects of the game code.
	/// 
	/// Each script block contains a number of games code actions for instance:
	/// 
	///		Move draw instance.
	///		Check wall or outside stage
	///		Start next level
	///		Restart current level
	///		Draw named text.
	///		Execute an action only if a condition is met.
	///		
	/// And so on...
	/// 
	/// These actions are executed when certain events takes place in the game. Take the DoNextStepManager
	/// as an example. This manager contains some script blocks. Each of these are executed at the end of
	/// each round. Each script block contains a number of actions determining:
	/// 
	///		What to do if the player has won the game.
	///		What to do if the player has loosed.
	///		What to do to figures with different behaviours.
	///		Where to move the player if something happens.
	///		
	/// </summary>
	public class ScriptLevel : ILevel
	{
		public enum INPUT_PARAMETER_TYPE { QUARINO, SOUND, NUMBER };

		private string m_name;
		private Hashtable m_inputParameters = new Hashtable();
		private Hashtable m_inputValues = new Hashtable();
		private VariableManager m_variableManager = new VariableManager();
		private ScriptBlockManager m_loadLevelManager = new ScriptBlockManager();
		private ScriptBlockManager m_doNextStepManager = new ScriptBlockManager();
		private ScriptBlockManager m_mouseDownManager = new ScriptBlockManager();
		private ScriptBlockManager m_mouseUpManager = new ScriptBlockManager();

		public ScriptLevel()
		{
		}

		public VariableManager VariableManager
		{
			get
			{
				return m_variableManager;
			}
		}

		public ScriptBlockManager LoadLevelManager
		{
			get
			{
				return m_loadLevelManager;
			}
		}

		public ScriptBlockManager DoNextStepManager
		{
			get
			{
				return m_doNextStepManager;
			}
		}

		public ScriptBlockManager MouseDownManager
		{
			get
			{
				return m_mouseDownManager;
			}
		}

		public ScriptBlockManager MouseUpManager
		{
			get
			{
				return m_mouseUpManager;
			}
		}

		/// <summary>
		/// Input parameter definitions are copied one by one, but the variable manager and all four
		/// script block managers are shared with the original. Parsed input values are not copied,
		/// so the copy must have its parameter lines parsed again before IsComplete can return
		/// true.
		/// </summary>
		public ScriptLevel Copy()
		{
			ScriptLevel sl = new ScriptLevel();
			foreach( DictionaryEntry entry in m_inputParameters )
			{
				InputParameter input = (InputParameter)entry.Value;
				InputParameter copy = new InputParameter();
				copy.Name = input.Name;
				copy.NumberDefaultValue = input.NumberDefaultValue;
				copy.ParameterType = input.ParameterType;
				sl.m_inputParameters.Add( input.Name, copy );
			}

			sl.m_variableManager = m_variableManager;
			sl.m_loadLevelManager = m_loadLevelManager;
			sl.m_doNextStepManager = m_doNextStepManager;
			sl.m_mouseDownManager = m_mouseDownManager;
			sl.m_mouseUpManager = m_mouseUpManager;

			return sl;
		}

		#region ILevel Medlemmer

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

		/// <summary>
		/// Registers the parameter and also declares a variable of the same name, with that name as
		/// its initial value. A name that is already defined throws an exception.
		/// </summary>
		public void AddQuarinoParameter( string name )
		{
			if( m_inputParameters.Contains( name ) )
			{
				throw new Exception( "Input parameter already defined: " + name );
			}
			InputParameter input = new InputParameter();
			input.Name = name;
			input.ParameterType = INPUT_PARAMETER_TYPE.QUARINO;
			m_inputParameters.Add( name, input );

			m_variableManager.SetVariable( name, VariableManager.VARIABLE_TYPE.QUARINO, name );
		}

		/// <summary>
		/// Unlike the quarino and number parameters, this declares no variable in the variable
		/// manager.
		/// </summary>
		public void AddSoundParameter( string name )
		{
			if( m_inputParameters.Contains( name ) )
			{
				throw new Exception( "Input parameter already defined: " + name );
			}
			InputParameter input = new InputParameter();
			input.Name = name;
			input.ParameterType = INPUT_PARAMETER_TYPE.SOUND;
			m_inputParameters.Add( name, input );
		}

		/// <summary>
		/// The default value is also the variable's initial value, so the variable has a value even
		/// if no parameter line is parsed for it.
		/// </summary>
		public void AddNumberParameter( string name, float defaultValue )
		{
			if( m_inputParameters.Contains( name ) )
			{
				throw new Exception( "Input parameter already defined: " + name );
			}
			InputParameter input = new InputParameter();
			input.Name = name;
			input.ParameterType = INPUT_PARAMETER_TYPE.NUMBER;
			input.NumberDefaultValue = defaultValue;
			m_inputParameters.Add( name, input );

			m_variableManager.SetVariable( name, VariableManager.VARIABLE_TYPE.NUMBER, defaultValue );
		}

		/// <summary>
		/// Expects a line of the form "name value", where the name is everything before the first
		/// space. A line with no space, or a name that was never added, throws an exception.
		/// </summary>
		public bool ParseLine( string line, GameParser parser )
		{
			int index = line.IndexOf(" ");
			if( index == -1 )
			{
				throw new Exception( "Parameter value is not set: " + line );
			}

			string name = line.Substring(0, index);
			line = line.Substring(index).Trim();
			if( !m_inputParameters.Contains( name ) )
			{
				throw new Exception( "Unknown parameter: " + name );
			}

			string data = line;
			InputParameter input = (InputParameter)m_inputParameters[name];
			if( input.ParameterType == INPUT_PARAMETER_TYPE.QUARINO )
			{
				// Test that the filename is valid
				string file = GameParser.ParseText( data );
				// The file path is relative to the parser's working directory and is checked when
				// the line is parsed, not later when the level loads.
				if( !File.Exists( parser.WorkingDirectory + "\\" + file ) )
				{
					throw new Exception( "Can't find " + file );
				}
				m_inputValues[name] = file;
				return true;
			}
			else if( input.ParameterType == INPUT_PARAMETER_TYPE.SOUND )
			{
				// Test that the filename is valid
				string file = GameParser.ParseText( data );
				if( !File.Exists( parser.WorkingDirectory + "\\" + file ) )
				{
					throw new Exception( "Can't find " + file );
				}
				m_inputValues[name] = file;
				return true;
			}
			else if( input.ParameterType == INPUT_PARAMETER_TYPE.NUMBER )
			{
				float val = 0;
				try
				{
					// float.Parse uses the current culture, which is why the error message asks
					// for a comma as the decimal separator.
					val = float.Parse( data );
				}
				catch
				{
					throw new Exception( "Invalid number format: " + data + " (use , as decimal separator)" );
				}
				m_inputValues[name] = val;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Only quarino and sound parameters must have been given a value; number parameters can
		/// fall back to their default.
		/// </summary>
		public bool IsComplete()
		{
			foreach( DictionaryEntry entry in m_inputParameters )
			{
				InputParameter input = (InputParameter)entry.Value;
				if( input.ParameterType == INPUT_PARAMETER_TYPE.QUARINO )
				{
					if( !m_inputValues.Contains( input.Name ) )
					{
						return false;
					}
				}
				else if( input.ParameterType == INPUT_PARAMETER_TYPE.SOUND )
				{
					if( !m_inputValues.Contains( input.Name ) )
					{
						return false;
					}
				}
			}

			return true;
		}

		public string[] GetCommands()
		{
			// no commands
			return null;
		}

		/// <summary>
		/// Builds a new logic object for each call. Input values are added after the constructor
		/// has copied the init values, so they override the defaults.
		/// </summary>
		public IGameLogic CreateGameLogic()
		{
			ScriptGameLogic logic = new ScriptGameLogic( m_variableManager, m_loadLevelManager, m_doNextStepManager, m_mouseDownManager, m_mouseUpManager );
			foreach( DictionaryEntry entry in m_inputParameters )
			{
				InputParameter input = (InputParameter)entry.Value;
				if( input.ParameterType == INPUT_PARAMETER_TYPE.QUARINO )
				{
					logic.AddQuarinoVariable( input.Name, (string)m_inputValues[input.Name] );
				}
				else if( input.ParameterType == INPUT_PARAMETER_TYPE.SOUND )
				{
					// A sound parameter is added the same way as an quarino one, so it gets its
					// name as its value rather than null.
					logic.AddQuarinoVariable( input.Name, (string)m_inputValues[input.Name] );
				}
				else if( input.ParameterType == INPUT_PARAMETER_TYPE.NUMBER )
				{
					if( m_inputValues.Contains( input.Name ) )
					{
						logic.AddNumberVariable( input.Name, (float)m_inputValues[input.Name] );
					}
					else
					{
						logic.AddNumberVariable( input.Name, input.NumberDefaultValue );
					}
				}
			}
			return logic;
		}
		#endregion

		private class InputParameter
		{
			public string Name;
			public INPUT_PARAMETER_TYPE ParameterType;
			public float NumberDefaultValue;
		}
	}
}
