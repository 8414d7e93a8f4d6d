using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// A deform whose ControlPoints expression names a point. Update makes the control points'
	/// current places the new base points, so moving the point in design mode bends nothing; the
	/// BasePoints expression as it was is kept for undo.
	/// </summary>
	public class DeformPattern
	{
		private DeformElement m_deform;
		private string m_controlPointsExpression;
		private string m_basePointsExpression;

		private DeformPattern(DeformElement deform, string controlPoints, string basePoints)
		{
			m_deform = deform;
			m_controlPointsExpression = controlPoints;
			m_basePointsExpression = basePoints;
		}

		public DeformElement Deform
		{
			get { return m_deform; }
		}

		public string BasePointsExpression
		{
			get { return m_basePointsExpression; }
		}

		public static DeformPattern[] AnalyzeAll(QuarinoDocument doc)
		{
			return Analyze(null, doc);
		}

		public static DeformPattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			return Analyze(point, doc);
		}

		private static DeformPattern[] Analyze(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				DeformElement deform = var as DeformElement;
				if (deform == null)
					continue;
				string controlPoints = doc.Calculator.GetExpression(deform.Name + ".ControlPoints");
				if (controlPoints != null && (point == null || PatternHelper.Mentions(controlPoints, point.Name)))
					list.Add(new DeformPattern(deform, controlPoints, doc.Calculator.GetExpression(deform.Name + ".BasePoints")));
			}
			return (DeformPattern[])list.ToArray(typeof(DeformPattern));
		}

		public void Update(QuarinoDocument doc)
		{
			PointCollection current = doc.Calculator.Compute(m_controlPointsExpression) as PointCollection;
			if (current != null)
				PatternHelper.SetExpression(doc.Calculator, m_deform.Name + ".BasePoints", ExpressionCodeForm.GetResultAsCode(current));
		}
	}
}
