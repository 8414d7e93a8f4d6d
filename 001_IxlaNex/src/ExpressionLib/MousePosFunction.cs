using System;
using System.Windows.Forms;
using System.Drawing;
using ExpressionLib;
using IxlaNex;

namespace ExpressionLib
{
	/// <summary>Mouse position.</summary>
	/// <version>2</version>
	public class MousePosFunction: IRandomFunction, ICompability, IIntelligenceFunction
	{
		private Control m_control;
		private QuarinoDocument m_doc;

		/// <summary>Gets documentation for the function.</summary>
		/// <returns>Documentation for the function.</returns>
		public string Documentation
		{
			get { return "MousePos()      - Returns the position of mouse"; }
		}

		/// <summary>Gets the name of the function.</summary>
		public string Name
		{
			get { return "MousePos"; }
		}
		
		/// <summary>Runs the function.</summary>
		/// <param name="params">Given parameters.</param>
		/// <returns>Result of the function.</returns>
		public object Run(object[] @params)
		{
			// The plain Run has no position to offer and returns null; only the tree version reads
			// the mouse.
			return null;
		}
		
		/// <summary>Initializes a new instance of the MousePosFunction class.</summary>
		/// <param name="doc">A document object.</param>
		public MousePosFunction(QuarinoDocument doc)
		{
			// With no control both fields stay null, and the tree Run then returns (0,0).
			if(doc.Control != null)
			{
				m_control = doc.Control;
				m_doc = doc;
			}
		}
		
		/// <version>17</version>
		public int Version
		{
			get { return 17; }													
		}
		
		object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
		{
			if(m_control == null)
				return new PointF(0, 0);

			// Maps the control onto a 720 by 576 render area; scale is the rendered width over
			// 720.
			RectangleF b_ = Utils.ComputeRenderRect(720, 576, m_control.Width, m_control.Height);

			float scale_ = b_.Width / 720;
			MatrixElement matrix_ = new MatrixElement();
			matrix_.Offset = new PointF(b_.X, b_.Y);
			matrix_.Scale = new PointF(scale_, scale_);

			// Screen cursor to client coordinates, then through the render matrix and the document
			// transform into document space.
			Point pos_ = m_control.PointToClient(Cursor.Position);
			PointF pos1_ = new PointF((float)pos_.X, (float)pos_.Y);
			pos1_ = matrix_.PointToChild(pos1_);
			pos1_ = m_doc.CurrentDocTransform.PointToChild(pos1_);
			return pos1_;
		}		
	}
}
