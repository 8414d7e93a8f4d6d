using System;
using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// The named variables of a document, kept in the order they were added and found by name.
	/// A variable is re-keyed by removing it, renaming it and adding it again.
	/// </summary>
	public class VariableSet
	{
		public delegate void VariableAddedEventHandler(object sender, VariableEventArgs evt);
		public delegate void VariableRemovedEventHandler(object sender, VariableEventArgs evt);

		public event VariableAddedEventHandler VariableAdded;
		public event VariableRemovedEventHandler VariableRemoved;

		/// <summary>
		/// Carries the variable that was added or removed.
		/// </summary>
		public class VariableEventArgs : EventArgs
		{
			private IVariable m_variable;

			public VariableEventArgs(IVariable variable)
			{
				m_variable = variable;
			}

			public IVariable Variable
			{
				get { return m_variable; }
			}
		}

		private Hashtable m_variables = new Hashtable();
		private ArrayList m_order = new ArrayList();

		/// <summary>
		/// The variable of that name, or null.
		/// </summary>
		public IVariable this[string name]
		{
			get { return Variable(name); }
		}

		public IVariable Variable(string name)
		{
			if (name == null) return null;
			return (IVariable)m_variables[name];
		}

		public IVariable[] GetVariables()
		{
			return (IVariable[])m_order.ToArray(typeof(IVariable));
		}

		/// <summary>
		/// Adds the variable under its name; a variable already holding the name is replaced.
		/// </summary>
		public void AddNew(IVariable variable)
		{
			IVariable old = Variable(variable.Name);
			if (old != null)
			{
				m_order.Remove(old);
			}
			m_variables[variable.Name] = variable;
			m_order.Add(variable);
			if (VariableAdded != null)
				VariableAdded(this, new VariableEventArgs(variable));
		}

		/// <summary>
		/// Removes the variable; the expressions that name it are left to the caller.
		/// </summary>
		public void RemoveChild(IVariable variable)
		{
			if (variable == null || !m_order.Contains(variable)) return;
			m_order.Remove(variable);
			if (variable.Name != null && m_variables[variable.Name] == variable)
			{
				m_variables.Remove(variable.Name);
			}
			else
			{
				// The variable was renamed after it was added: drop it under the name it was kept by.
				foreach (DictionaryEntry entry in new Hashtable(m_variables))
				{
					if (entry.Value == variable) m_variables.Remove(entry.Key);
				}
			}
			if (VariableRemoved != null)
				VariableRemoved(this, new VariableEventArgs(variable));
		}

		/// <summary>
		/// A name may hold letters, digits and '_' and does not start with a digit.
		/// </summary>
		public bool IsValidName(string name)
		{
			if (name == null || name.Length == 0 || char.IsDigit(name[0])) return false;
			foreach (char c in name)
			{
				if (!char.IsLetterOrDigit(c) && c != '_') return false;
			}
			return true;
		}

		/// <summary>
		/// The base name followed by the lowest number from 1 that no variable has.
		/// </summary>
		public string GenerateNewName(string baseName)
		{
			int number = 1;
			while (m_variables.ContainsKey(baseName + number))
			{
				number++;
			}
			return baseName + number;
		}

		public virtual void Clear()
		{
			m_variables.Clear();
			m_order.Clear();
		}
	}
}
