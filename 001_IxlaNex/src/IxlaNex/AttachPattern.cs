using System.Collections;
using System.Text.RegularExpressions;

namespace IxlaNex
{
	/// <summary>
	/// A matrix attached to two points, as the attach action makes it: Offset is "p1.Pos" and
	/// Rotate is "Rotate(p2.Pos;p1.Pos;.Rotate)". Update puts the matrix on the points again when
	/// one is dragged while the expressions do not run.
	/// </summary>
	public class AttachPattern
	{
		private MatrixElement m_matrix;
		private MatrixElement m_oldMatrix;
		private PointElement m_p1;
		private PointElement m_p2;

		private AttachPattern(MatrixElement matrix, PointElement p1, PointElement p2)
		{
			m_matrix = matrix;
			m_oldMatrix = (MatrixElement)matrix.Copy();
			m_p1 = p1;
			m_p2 = p2;
		}

		public MatrixElement Matrix
		{
			get { return m_matrix; }
		}

		public static AttachPattern[] GetAll(QuarinoDocument doc)
		{
			return Analyze(null, doc);
		}

		public static AttachPattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			return Analyze(point, doc);
		}

		private static AttachPattern[] Analyze(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				MatrixElement matrix = var as MatrixElement;
				if (matrix == null)
					continue;
				Match offset = Regex.Match(doc.Calculator.GetExpression(matrix.Name + ".Offset") ?? "", @"^\s*(\w+)\.Pos\s*$");
				Match rotate = Regex.Match(doc.Calculator.GetExpression(matrix.Name + ".Rotate") ?? "", @"^\s*Rotate\(\s*(\w+)\.Pos\s*;\s*(\w+)\.Pos\s*;\s*\.Rotate\s*\)\s*$");
				if (!offset.Success || !rotate.Success || rotate.Groups[2].Value != offset.Groups[1].Value)
					continue;
				PointElement p1 = doc.Calculator.Variable(offset.Groups[1].Value) as PointElement;
				PointElement p2 = doc.Calculator.Variable(rotate.Groups[1].Value) as PointElement;
				if (p1 != null && p2 != null && (point == null || point == p1 || point == p2))
					list.Add(new AttachPattern(matrix, p1, p2));
			}
			return (AttachPattern[])list.ToArray(typeof(AttachPattern));
		}

		/// <summary>
		/// The two points the matrix is attached to, or null when it is not attached.
		/// </summary>
		public static PointElement[] GetAttachedControlPoints(MatrixElement matrix, QuarinoDocument doc)
		{
			foreach (AttachPattern pattern in Analyze(null, doc))
			{
				if (pattern.m_matrix == matrix)
					return new PointElement[] { pattern.m_p1, pattern.m_p2 };
			}
			return null;
		}

		public void Update(QuarinoDocument doc)
		{
			m_matrix.Offset = m_p1.Pos;
			m_matrix.Rotate = ExpressionLib.RotateFunction.Rotate(m_p2.Pos, m_p1.Pos, m_matrix.Rotate);
		}

		public void AddUndoOperation(UndoSubUndoListAction undoAction, QuarinoDocument doc, IBaseApp app)
		{
			undoAction.AddSubUndo(new ChangeVariableSubUndo(app, m_oldMatrix.Copy(), m_matrix.Copy()));
		}
	}
}
