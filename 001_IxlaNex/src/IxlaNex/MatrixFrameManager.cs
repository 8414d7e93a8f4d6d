using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// The placement of one figure over time: a MatrixElement per key, blended between keys by
	/// offset, rotation, scale and shear.
	/// </summary>
	public class MatrixFrameManager : FrameManagerBase
	{
		public MatrixFrameManager(string name) : base(name)
		{
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.MATRIX; }
		}

		public override int DefaultKeySpace
		{
			get { return 10; }
		}

		protected override Color KeyColor
		{
			get { return Color.Orange; }
		}

		public MatrixElement MatrixAt(float time)
		{
			return (MatrixElement)VariableAt(time);
		}

		protected override IVariable DefaultValue()
		{
			return new MatrixElement();
		}

		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			return InterpolateMatrix((MatrixElement)from, (MatrixElement)to, amount);
		}

		protected override FrameManagerBase CreateEmpty()
		{
			return new MatrixFrameManager(PathKey);
		}

		/// <summary>
		/// Each part of the placement moves linearly, so a turn keeps the figure's size.
		/// </summary>
		public static MatrixElement InterpolateMatrix(MatrixElement from, MatrixElement to, float amount)
		{
			MatrixElement result = (MatrixElement)from.Copy();
			result.Offset = Lerp(from.Offset, to.Offset, amount);
			result.Rotate = Lerp(from.Rotate, to.Rotate, amount);
			result.Scale = Lerp(from.Scale, to.Scale, amount);
			result.Shear = Lerp(from.Shear, to.Shear, amount);
			return result;
		}
	}
}
