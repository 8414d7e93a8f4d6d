using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// The control point positions of one point collection of a figure ("figure\collection"),
	/// moved linearly between keys.
	/// </summary>
	public class ControlPointFrameManager : FrameManagerBase
	{
		public ControlPointFrameManager(string path) : base(path)
		{
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.CONTROL_POINTS; }
		}

		protected override Color KeyColor
		{
			get { return Color.Red; }
		}

		protected override IVariable DefaultValue()
		{
			return new ControlPointStateCollection();
		}

		/// <summary>
		/// A point that only the earlier key holds keeps its position.
		/// </summary>
		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			ControlPointStateCollection a = (ControlPointStateCollection)from;
			ControlPointStateCollection b = (ControlPointStateCollection)to;
			ControlPointStateCollection result = new ControlPointStateCollection();
			foreach (string name in a.Keys())
				result.Add(name, b.Contains(name) ? Lerp(a.Item(name), b.Item(name), amount) : a.Item(name));
			return result;
		}

		protected override FrameManagerBase CreateEmpty()
		{
			return new ControlPointFrameManager(PathKey);
		}
	}
}
