using System;
using System.Collections;

namespace Game
{
	/// <summary>
	/// Stores variables used by the various game modules / scripts. This class contains a collection of
	/// variables along with their initial value, and type.
	/// </summary>
	public class VariableManager
	{
		/// <summary>
		/// Stores each variable's type and initial value under its name. Setting the same name
		/// again replaces both.
		/// </summary>
		public enum VARIABLE_TYPE { ARRAY, POINT_COLLECTION, TEXT, NUMBER, POINT, RECTANGLE, QUARINO };

		private Hashtable m_types = new Hashtable();
		private Hashtable m_initValues = new Hashtable();

		public VariableManager()
		{
		}

		public bool IsDefined( string name )
		{
			return m_types.Contains( name );
		}

		public void SetVariable( string name, VARIABLE_TYPE type, object initValue )
		{
			m_types[name] = type;
			m_initValues[name] = initValue;
		}

		/// <summary>
		/// The cast throws an exception for a name that is not defined, because the lookup returns
		/// null.
		/// </summary>
		public VARIABLE_TYPE GetVariableType( string name )
		{
			return (VARIABLE_TYPE)m_types[name];
		}

		public object GetInitValue( string name )
		{
			return m_initValues[name];
		}

		/// <summary>
		/// The order of the names follows the Hashtable and is not the order in which they were
		/// added.
		/// </summary>
		public string[] GetVariables()
		{
			string[] variables = new string[m_types.Count];
			m_types.Keys.CopyTo( variables, 0 );
			return variables;
		}
	}
}
