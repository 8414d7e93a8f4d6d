/*
 * Reports whether the middle mouse button is held over the document's control. The two mouse
 * handlers attached in the constructor keep an int flag at 1 between a middle press and its
 * release, and at 0 otherwise. Both Run methods return that flag and ignore their arguments.
 */
using System;
using System.Windows.Forms;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Returns true if middle mouse button is down</summary>
	/// <version>3</version>
	public class MiddleMouseButtonFunction: IRandomFunction, ICompability, IIntelligenceFunction
	{
		private Control m_control;
		/// <summary>
		/// This flag is shared between the event handlers and both Run methods. It starts at 0, and
		/// only middle-button events change it.
		/// </summary>
		private int m_middleDown = 0;
		
		public string Documentation
		{
			get { return "MiddleMouseButton()     - Returns true if middle mouse button is down"; }
		}

		public string Name
		{
			get { return "MiddleMouseButton"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			return m_middleDown;
		}

		private void m_control_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Middle)
				m_middleDown = 1;
		}

		private void m_control_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Middle)
				m_middleDown = 0;
		}
		
		/// <summary>Constructor.</summary>
		/// <param name="doc">The document object</param>
		public MiddleMouseButtonFunction(QuarinoDocument doc)
		{
			m_control = doc.Control;
			// When the document has no control, no handlers are attached and the flag stays at 0
			// for good.
			if(m_control != null)
			{
				m_control.MouseDown += new MouseEventHandler(m_control_MouseDown);
				m_control.MouseUp += new MouseEventHandler(m_control_MouseUp);
			}
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			return m_middleDown;
		}
	}
}
