/*
 * Tracks the right mouse button on the document's control through MouseDown and MouseUp handlers.
 * It returns the last state as an int, 1 while the button is held and 0 otherwise. The handlers
 * share m_rightDown with both Run forms, which ignore their arguments.
 */
using System;
namespace ExpressionLib
{
	using System.Windows.Forms;
	/// <summary>
	/// Returns 1 if the right mouse button is down; otherwise 0.
	/// </summary>
	public class RightMouseButtonFunction : IRandomFunction, IxlaNex.ICompability, IIntelligenceFunction, IFunction
	{
		private Control m_control;
		/// <summary>
		/// Starts at 0, so the button counts as up until a right-button MouseDown arrives.
		/// </summary>
		private int m_rightDown = 0;

		public RightMouseButtonFunction(IxlaNex.QuarinoDocument doc)
		{
			m_control = doc.Control;
			// With no control, no handlers are attached and the value stays 0.
			if (m_control != null)
			{
				m_control.MouseUp += new MouseEventHandler(m_control_MouseUp);
				m_control.MouseDown += new MouseEventHandler(m_control_MouseDown);
			}
		}

		public string Documentation
		{
			get
			{
				return "RightMouseButton()     - Returns true if right mouse button is down";
			}
		}

		public string Name
		{
			get
			{
				return "RightMouseButton";
			}
		}

		private void m_control_MouseDown(object sender, MouseEventArgs e)
		{
			// Other buttons leave the state as it is, so a left click while the right button is
			// held still reads 1.
			if (e.Button == MouseButtons.Right)
			{
				m_rightDown = 1;
			}
		}

		private void m_control_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				m_rightDown = 0;
			}
		}

		public Object Run(Object[] _params)
		{
			return m_rightDown;
		}

		public int Version
		{
			get
			{
				return 17;
			}
		}

		Object IIntelligenceFunction.Run(ExpressionTreeNode[] _params, ICalculator calc, IVariable relative)
		{
			return m_rightDown;
		}
	}
}
