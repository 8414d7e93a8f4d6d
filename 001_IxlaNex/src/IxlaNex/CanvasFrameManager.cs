using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// The painting on a canvas container of a figure over time: each key holds a whole
	/// InfinityCanvas, shown until the next key.
	/// </summary>
	public class CanvasFrameManager : FrameManagerBase
	{
		public CanvasFrameManager(string path) : base(path)
		{
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.DRAWING; }
		}

		protected override Color KeyColor
		{
			get { return Color.DarkCyan; }
		}

		protected override IVariable DefaultValue()
		{
			return new InfinityCanvas();
		}

		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			return from.Copy();
		}

		protected override FrameManagerBase CreateEmpty()
		{
			return new CanvasFrameManager(PathKey);
		}
	}
}
