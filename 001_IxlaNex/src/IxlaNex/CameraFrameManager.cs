using System.Drawing;

namespace IxlaNex
{
	/// <summary>
	/// A rendering camera: its view as a MatrixElement per key, the screen size it renders and the
	/// colour its keys show with.
	/// </summary>
	public class CameraFrameManager : FrameManagerBase
	{
		private int m_screenWidth;
		private int m_screenHeight;
		private Color m_color = Color.Green;

		public CameraFrameManager(int screenWidth, int screenHeight, string pathKey) : base(pathKey)
		{
			m_screenWidth = screenWidth;
			m_screenHeight = screenHeight;
		}

		public override STICKMAN_TOOL_TYPE ToolType
		{
			get { return STICKMAN_TOOL_TYPE.CAMERA; }
		}

		public override int DefaultKeySpace
		{
			get { return 100; }
		}

		protected override Color KeyColor
		{
			get { return m_color; }
		}

		public Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public int ScreenWidth
		{
			get { return m_screenWidth; }
		}

		public int ScreenHeight
		{
			get { return m_screenHeight; }
		}

		public MatrixElement CameraAt(float time)
		{
			return (MatrixElement)VariableAt(time);
		}

		/// <summary>
		/// Before any key the camera looks at the origin from the middle of its screen.
		/// </summary>
		protected override IVariable DefaultValue()
		{
			MatrixElement view = new MatrixElement();
			view.Offset = new PointF(m_screenWidth / 2f, m_screenHeight / 2f);
			return view;
		}

		protected override IVariable Interpolate(IVariable from, IVariable to, float amount)
		{
			return MatrixFrameManager.InterpolateMatrix((MatrixElement)from, (MatrixElement)to, amount);
		}

		protected override FrameManagerBase CreateEmpty()
		{
			CameraFrameManager copy = new CameraFrameManager(m_screenWidth, m_screenHeight, PathKey);
			copy.m_color = m_color;
			return copy;
		}
	}
}
