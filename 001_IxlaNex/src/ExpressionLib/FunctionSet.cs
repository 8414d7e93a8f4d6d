using System;
using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// The functions an expression may call, found by name. Functions bound to one document are
	/// added to each set; shared functions are registered once per process and seen by every set.
	/// </summary>
	public class FunctionSet
	{
		private static Hashtable s_sharedFunctions = new Hashtable();

		private Hashtable m_functions = new Hashtable();

		/// <summary>
		/// Adds the function under its name; a function of the same name is replaced.
		/// </summary>
		public void Add(IFunction function)
		{
			m_functions[function.Name] = function;
		}

		/// <summary>
		/// Registers stateless functions for all function sets.
		/// </summary>
		public void AddSharedFunctions(ISharedFunction[] functions)
		{
			lock (s_sharedFunctions.SyncRoot)
			{
				foreach (ISharedFunction function in functions)
				{
					s_sharedFunctions[function.Name] = function;
				}
			}
		}

		/// <summary>
		/// The function of that name, the set's own before a shared one, or null.
		/// </summary>
		public IFunction Item(string name)
		{
			if (name == null) return null;
			IFunction function = (IFunction)m_functions[name];
			if (function == null)
			{
				function = (IFunction)s_sharedFunctions[name];
			}
			return function;
		}

		/// <summary>
		/// All functions the set can call, sorted by name.
		/// </summary>
		public IFunction[] GetFunctions()
		{
			Hashtable all = new Hashtable();
			lock (s_sharedFunctions.SyncRoot)
			{
				foreach (DictionaryEntry entry in s_sharedFunctions)
				{
					all[entry.Key] = entry.Value;
				}
			}
			foreach (DictionaryEntry entry in m_functions)
			{
				all[entry.Key] = entry.Value;
			}
			string[] names = new string[all.Count];
			all.Keys.CopyTo(names, 0);
			Array.Sort(names, StringComparer.Ordinal);
			IFunction[] functions = new IFunction[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				functions[i] = (IFunction)all[names[i]];
			}
			return functions;
		}
	}
}
