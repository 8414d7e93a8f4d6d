namespace IxlaNex
{
	/// <summary>
	/// Key frames of one element of a figure: each key holds a copy of the element, blended
	/// between keys by the element interpolators. Before any key the default variable, the
	/// element as the figure has it, is used.
	/// </summary>
	public class QuarinoFrameManager : FrameManagerBase
	{
		private IVariable m_defaultVariable;

		public QuarinoFrameManager(string pathKey, IVariable defaultVariable) : base(pathKey)
		{
			m_defaultVariable = defaultVariable;
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.QUARINO; }
		}

		public void ReplaceDefaultVariable(IVariable variable)
		{
			m_defaultVariable = variable;
		}

		protected override IVariable DefaultValue()
		{
			return m_defaultVariable.Copy();
		}

		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			return Interpolator.Between(from, to, amount, null, null, null);
		}

		protected override FrameManagerBase CreateEmpty()
		{
			return new QuarinoFrameManager(PathKey, m_defaultVariable);
		}
	}
}
