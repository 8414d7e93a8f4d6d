/*
 * Keeps an ordered list of actions and runs them in insertion order against the game logic, form
 * and scene, while Validate passes each action the variable manager.
 */
using System.Collections;
using IxlaNex;

namespace Game
{
	/// <summary>
	/// This class contains methods for managing scripted code.
	/// </summary>
	public class ScriptBlockManager
	{
		private ArrayList m_actions = new ArrayList();
		private Stack m_stack = new Stack();

		public ScriptBlockManager()
		{
		}

		public void AddAction( IAction action )
		{
			m_actions.Add( action );
		}

		public void Execute( ScriptGameLogic logic, GameForm form, StickmanDocument scene )
		{
			foreach( IAction action in m_actions )
			{
				if( action is IExecuteContinueAction )
				{
					// Continue-style actions run only through ExecuteContinue; returning false
					// stops every later action for this call.
					if( ((IExecuteContinueAction)action).ExecuteContinue( logic, form, scene ) ) continue;
					break;
				}
				action.Execute( logic, form, scene );
			}
		}

		public void Validate( VariableManager variableManager )
		{
			foreach( IAction action in m_actions )
			{
				action.Validate( variableManager );
			}
		}
	}
}
