using System.Collections;
using ExpressionLib;
using System.Windows.Forms;
using IxlaNex;

namespace Game
{
	/// <summary>
	/// This class implements the game logic with the help of scripted blocks.
	/// 
	/// The code is similar to any other game logic. It implements a load level method and a
	/// do next step method.
	/// 
	/// Each call to either method will execute a number of script blocks stored in some ScriptBlockManagers.
	/// 
	/// The script blocks contains a number of IAction objects. Executing the script block will result
	/// in each IAction object being executed.
	/// 
	/// The script blocks can have conditional parts, and this is what makes the script so powerfull. Take
	/// for example a script block with a condition ok, that contains an action to change the figure speed
	/// based on some keyboard input. It is this simple to write game logic.
	/// </summary>
	public class ScriptGameLogic : IGameLogic, ICalculator
	{
		/// <summary>
		/// Variable values live only in m_variables; the VariableManager passed in supplies just
		/// the names and initial values read by the constructor.
		/// </summary>
		VariableManager m_variableManager;
		ScriptBlockManager m_loadLevelManager;
		ScriptBlockManager m_doNextStepManager;
		ScriptBlockManager m_mouseDownManager;
		ScriptBlockManager m_mouseUpManager;
		FunctionSet m_functions = new FunctionSet();
		Hashtable m_variables = new Hashtable();
		Hashtable m_inputFiles = new Hashtable();

		public ScriptGameLogic( VariableManager variableManager, ScriptBlockManager loadLevelManager, ScriptBlockManager doNextStepManager, ScriptBlockManager mouseDownManager, ScriptBlockManager mouseUpManager )
		{
			m_variableManager = variableManager;
			m_loadLevelManager = loadLevelManager;
			m_doNextStepManager = doNextStepManager;
			m_mouseDownManager = mouseDownManager;
			m_mouseUpManager = mouseUpManager;

			// Every variable starts at its init value, so a freshly created logic object begins
			// the level from the declared defaults.
			string[] variables = m_variableManager.GetVariables();
			foreach( string variable in variables )
			{
				m_variables[variable] = m_variableManager.GetInitValue( variable );
			}
		}

		public object GetVariable( string name )
		{
			return m_variables[name];
		}

		public void SetVariable( string name, object val )
		{
			m_variables[name] = val;
		}

		public string InputFile( string name )
		{
			return (string)m_inputFiles[name];
		}

		/// <summary>
		/// An quarino variable holds its own name as its value, and the file it names is kept
		/// separately in m_inputFiles so InputFile can look it up by that name.
		/// </summary>
		public void AddQuarinoVariable( string name, string filename )
		{
			m_variables[name] = name;
			m_inputFiles[name] = filename;
		}

		/// <summary>
		/// A sound variable holds null as its value; only its file name is stored, in m_inputFiles.
		/// </summary>
		public void AddSoundVariable( string name, string filename )
		{
			m_variables[name] = null;
			m_inputFiles[name] = filename;
		}

		public void AddNumberVariable( string name, float val )
		{
			m_variables[name] = val;
		}

		/// <summary>
		/// Adds to m_functions without clearing it first, so each call to LoadLevel appends another
		/// full set of functions to the same FunctionSet.
		/// </summary>
		private void SetupFunctions( GameForm game )
		{
			m_functions.Add( new TimeFunction( game ) );

			m_functions.Add( new Functions.IsInsidePolygon() );
			m_functions.Add( new Functions.TextEndsWith() );
			m_functions.Add( new TextAdd() );

			m_functions.Add( new AbsFunction() );
			m_functions.Add( new AcosFunction() );
			m_functions.Add( new AddFunction() );
			m_functions.Add( new AndFunction() );
			m_functions.Add( new AsinFunction() );
			m_functions.Add( new AtanFunction() );
			m_functions.Add( new CosFunction() );
			m_functions.Add( new DivideFunction() );
			m_functions.Add( new EqualFunction() );
			m_functions.Add( new IfFunction() );
			m_functions.Add( new LessFunction() );
			m_functions.Add( new LessOrEqualFunction() );
			m_functions.Add( new MaxFunction() );
			m_functions.Add( new MinFunction() );
			m_functions.Add( new ModFunction() );
			m_functions.Add( new MoreFunction() );
			m_functions.Add( new MoreOrEqualFunction() );
			m_functions.Add( new MultiplyFunction() );
			m_functions.Add( new NotEqualFunction() );
			m_functions.Add( new NotFunction() );
			m_functions.Add( new OrFunction() );
			m_functions.Add( new PIFunction() );
			m_functions.Add( new PowerFunction() );
			m_functions.Add( new SinFunction() );
			m_functions.Add( new SqrtFunction() );
			m_functions.Add( new SubtractFunction() );
			m_functions.Add( new TanFunction() );
		}

		/// <summary>
		/// Functions must be registered before the load level blocks run, because those scripts may
		/// already evaluate expressions that use them. The life argument is not used here.
		/// </summary>
		public void LoadLevel( GameForm game, StickmanDocument scene, int life )
		{
			SetupFunctions( game );
			m_loadLevelManager.Execute( this, game, scene );
		}

		public void DoNextStep( GameForm game, StickmanDocument scene )
		{
			m_doNextStepManager.Execute( this, game, scene );
		}

		public void MouseDown( GameForm game, StickmanDocument scene )
		{
			m_mouseDownManager.Execute( this, game, scene );
		}

		public void MouseUp( GameForm game, StickmanDocument scene )
		{
			m_mouseUpManager.Execute( this, game, scene );
		}

		#region ICalculator Medlemmer

		/// <summary>
		/// Lookup is by name only; the relative argument is ignored and an unknown name gives null.
		/// </summary>
		public object ComputeVariable(string varName, IVariable relative)
		{
			return m_variables[varName];
		}

		public ExpressionLib.FunctionSet Functions
		{
			get
			{
				return m_functions;
			}
		}

		/// <summary>
		/// This calculator keeps no named expressions, so every key is reported as missing and
		/// GetExpressionObject returns null.
		/// </summary>
		public bool ContainsExpression( string key )
		{
			return false;
		}

		public Expression GetExpressionObject( string key )
		{
			return null;
		}
		public void ComputeExpressions( ICollection expressions )
		{
		}

		public bool RunExpressions
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		#endregion
	}
}
