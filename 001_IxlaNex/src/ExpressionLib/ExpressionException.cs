using System;
using System.Collections;

namespace ExpressionLib
{
	/// <summary>
	/// An error in an expression: Column and Length give the faulty span as offsets into the whole
	/// expression text; Key names the expression ("variable.Property") when it was computed as one.
	/// </summary>
	public class ExpressionException : Exception
	{
		private int m_column;
		private int m_length;
		private string m_key;

		public ExpressionException(string message, int column, int length) : base(message)
		{
			m_column = column;
			m_length = length;
		}

		public int Column
		{
			get { return m_column; }
		}

		public int Length
		{
			get { return m_length; }
		}

		public string Key
		{
			get { return m_key; }
			set { m_key = value; }
		}

		/// <summary>
		/// The text shown in the exception list.
		/// </summary>
		public override string ToString()
		{
			if (m_key == null) return Message;
			return m_key + ": " + Message;
		}
	}

	/// <summary>
	/// The expression exceptions collected while the expressions of a document were computed.
	/// </summary>
	public class ExpressionExceptionCollection : CollectionBase
	{
		public void Add(ExpressionException exception)
		{
			List.Add(exception);
		}

		public ExpressionException this[int index]
		{
			get { return (ExpressionException)List[index]; }
		}

		/// <summary>
		/// A new collection holding the same exceptions, so the caller keeps them after this one is
		/// cleared.
		/// </summary>
		public ExpressionExceptionCollection Copy()
		{
			ExpressionExceptionCollection copy = new ExpressionExceptionCollection();
			foreach (ExpressionException exception in List)
			{
				copy.Add(exception);
			}
			return copy;
		}
	}
}
