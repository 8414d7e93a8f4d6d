using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

namespace Game
{
	/// <summary>
	/// Lets the player steer a figure with the mouse: each step the figure moves straight toward
	/// the mouse, at most the up-down speed vertically and the left-right speed horizontally.
	/// </summary>
	public class LinearMoveControl : IMove
	{
		private float m_upDownSpeed;
		private float m_leftRightSpeed;
		private string m_figure;
		private int m_upDown = 0;

		/// <summary>
		/// Initializes the control.
		/// </summary>
		/// <param name="upDownSpeed">The largest vertical move a step.</param>
		/// <param name="leftRightSpeed">The largest horizontal move a step.</param>
		/// <param name="figure">The name of the figure to move.</param>
		public LinearMoveControl(float upDownSpeed, float leftRightSpeed, string figure)
		{
			m_upDownSpeed = upDownSpeed;
			m_leftRightSpeed = leftRightSpeed;
			m_figure = figure;
		}

		/// <summary>
		/// The vertical move of the last step, in whole units; positive is down.
		/// </summary>
		public int UpDown
		{
			get { return m_upDown; }
		}

		private static float Limit(float value, float limit)
		{
			return Math.Max(-limit, Math.Min(limit, value));
		}

		/// <summary>
		/// Moves the figure toward the mouse, which is taken into the 720 x 576 scene the way the
		/// MousePos function does; without a render control the figure stays.
		/// </summary>
		public void DoNextStep(StickmanDocument scene)
		{
			QuarinoDocument e = scene.GetFigure(m_figure);
			m_upDown = 0;
			Control control = e.Control;
			if (control == null)
				return;
			RectangleF rect = Utils.ComputeRenderRect(720, 576, control.Width, control.Height);
			if (rect.Width == 0)
				return;
			float scale = rect.Width / 720;
			Point client = control.PointToClient(Cursor.Position);
			PointF mouse = new PointF((client.X - rect.X) / scale, (client.Y - rect.Y) / scale);
			PointF offset = e.Placement.Offset;
			float dx = Limit(mouse.X - offset.X, m_leftRightSpeed);
			float dy = Limit(mouse.Y - offset.Y, m_upDownSpeed);
			e.Placement.Offset = new PointF(offset.X + dx, offset.Y + dy);
			m_upDown = (int)dy;
		}
	}
}
