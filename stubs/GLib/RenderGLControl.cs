// Stand-in for the OpenGL render control of the figure editor (GLib.RenderGLControl). No GL is
// used: the control shows the finished back buffer the renderer hands it, through System.Drawing.
using System.Drawing;
using System.Windows.Forms;

namespace GLib
{
	/// <summary>
	/// A render surface that paints the buffer given to DrawBuffer fitted inside it.
	/// </summary>
	public class RenderGLControl : UserControl
	{
		private bool m_vsync;
		private Graphics m_paintGraphics;

		public RenderGLControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Waiting for the vertical retrace has no meaning without GL; the setting is kept.
		/// </summary>
		public bool VSync
		{
			get { return m_vsync; }
			set { m_vsync = value; }
		}

		/// <summary>
		/// Paint handlers hand their buffer over while the control paints; it goes to the paint's
		/// own surface then.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			m_paintGraphics = e.Graphics;
			try
			{
				base.OnPaint(e);
			}
			finally
			{
				m_paintGraphics = null;
			}
		}

		/// <summary>
		/// Shows the buffer at once, fitted inside the control and centred as the program's other
		/// render controls show it, where the tool manager maps the mouse.
		/// </summary>
		public void DrawBuffer(Bitmap buffer)
		{
			if (buffer == null)
				return;
			RectangleF rect = IxlaNex.Utils.ComputeRenderRect(buffer.Width, buffer.Height, Width, Height);
			if (m_paintGraphics != null)
				m_paintGraphics.DrawImage(buffer, rect);
			else if (IsHandleCreated)
				using (Graphics g = CreateGraphics())
					g.DrawImage(buffer, rect);
		}
	}
}
