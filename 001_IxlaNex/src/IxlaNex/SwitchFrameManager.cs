using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// Which child a switch of a figure shows ("figure\...\switch"); it changes at the keys and
	/// is not blended.
	/// </summary>
	public class SwitchFrameManager : FrameManagerBase
	{
		public SwitchFrameManager(string path) : base(path)
		{
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.SWITCH; }
		}

		protected override Color KeyColor
		{
			get { return Color.Purple; }
		}

		protected override IVariable DefaultValue()
		{
			return new SwitchElement();
		}

		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			return from.Copy();
		}

		protected override FrameManagerBase CreateEmpty()
		{
			return new SwitchFrameManager(PathKey);
		}
	}
}
