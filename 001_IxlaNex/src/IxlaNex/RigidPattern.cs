/*
 * Finds rigid groups by reading their ControlPoints expressions from the document's calculator and
 * resolving them to points, optionally keeping only groups that name a given point. Each match
 * keeps its element, resolved points and the expression texts; Update writes a new StartPositions
 * expression from those points.
 */
using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// A rigid group whose ControlPoints expression names a point. Update makes the points' current
	/// places the new rest shape (StartPositions); the two expressions as they were when the pattern
	/// was found are kept for undo.
	/// </summary>
	public class RigidPattern
	{
		private RigidElement m_element;
		private PointElement[] m_points;
		private string m_controlPointsExpression;
		private string m_startPositionsExpression;

		/// <summary>
		/// Private: instances come only from Analyze.
		/// </summary>
		private RigidPattern(RigidElement element, PointElement[] points, string controlPoints, string startPositions)
		{
			m_element = element;
			m_points = points;
			m_controlPointsExpression = controlPoints;
			m_startPositionsExpression = startPositions;
		}

		public RigidElement Rigid
		{
			get { return m_element; }
		}

		public PointElement[] Points
		{
			get { return m_points; }
		}

		public string ControlPointsExpression
		{
			get { return m_controlPointsExpression; }
		}

		public string StartPositionsExpression
		{
			get { return m_startPositionsExpression; }
		}

		public static RigidPattern[] AnalyzeAll(QuarinoDocument doc)
		{
			return Analyze(null, doc);
		}

		public static RigidPattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			return Analyze(point, doc);
		}

		private static RigidPattern[] Analyze(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				RigidElement element = var as RigidElement;
				if (element == null)
					continue;
				string controlPoints = doc.Calculator.GetExpression(element.Name + ".ControlPoints");
				PointElement[] points = PatternHelper.NamedPoints(doc.Calculator, controlPoints);
				// Groups whose expression names no point are skipped; with a point given, only
				// groups whose resolved list contains it are kept.
				if (points.Length > 0 && (point == null || System.Array.IndexOf(points, point) >= 0))
					list.Add(new RigidPattern(element, points, controlPoints, doc.Calculator.GetExpression(element.Name + ".StartPositions")));
			}
			return (RigidPattern[])list.ToArray(typeof(RigidPattern));
		}

		public void Update(QuarinoDocument doc)
		{
			// Uses the points resolved during Analyze, not a fresh read of the ControlPoints
			// expression.
			PatternHelper.SetExpression(doc.Calculator, m_element.Name + ".StartPositions", PatternHelper.PositionsCode(m_points));
		}
	}
}
