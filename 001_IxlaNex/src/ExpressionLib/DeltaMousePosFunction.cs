using System.Drawing;

namespace ExpressionLib
{
	/// <summary>
	/// The mouse reading of DeltaMousePos.
	/// </summary>
	public partial class DeltaMousePosFunction
	{
		/// <summary>
		/// The movement of the mouse over the document's control since the previous drawing. Calls
		/// within the same time tick return the same movement; the first call and a document
		/// without control give (0,0).
		/// </summary>
		private PointF MousePos()
		{
			if (m_control == null) return new PointF(0, 0);
			long now = m_timeServer != null ? m_timeServer.Current : 0;
			if (m_posSet && m_timeServer != null && now == m_lastTime) return m_delta;

			Point screen = System.Windows.Forms.Control.MousePosition;
			Point client = m_control.PointToClient(screen);
			PointF pos = new PointF(client.X, client.Y);
			m_delta = m_posSet ? new PointF(pos.X - m_oldPos.X, pos.Y - m_oldPos.Y) : new PointF(0, 0);
			m_oldPos = pos;
			m_posSet = true;
			m_lastTime = now;
			return m_delta;
		}
	}
}
