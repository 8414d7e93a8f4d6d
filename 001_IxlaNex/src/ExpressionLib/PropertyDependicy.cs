namespace ExpressionLib
{
	/// <summary>
	/// Tells that a change of one property of an IOptimizable also changes another property of it,
	/// e.g. ("Rectangle", "X"): setting Rectangle changes X.
	/// </summary>
	public class PropertyDependicy
	{
		private string m_property;
		private string m_dependentProperty;

		public PropertyDependicy(string property, string dependentProperty)
		{
			m_property = property;
			m_dependentProperty = dependentProperty;
		}

		/// <summary>
		/// The property that changes.
		/// </summary>
		public string Property
		{
			get { return m_property; }
		}

		/// <summary>
		/// The property that changes with it.
		/// </summary>
		public string DependentProperty
		{
			get { return m_dependentProperty; }
		}
	}
}
