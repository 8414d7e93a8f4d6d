using System.Collections;

namespace IxlaNex
{
	/// <summary>
	/// A shape whose Points expression is Deform(shape; rest; live points) and whose live points
	/// name a point. Update takes the shape as it now looks and the live points' current places
	/// as the new shape and rest, so moving the point in design mode bends nothing; the Points
	/// expression as it was is kept for undo.
	/// </summary>
	public class CurveDeformPattern
	{
		private ICurve m_curve;
		private string m_deformExpression;

		private CurveDeformPattern(ICurve curve, string deformExpression)
		{
			m_curve = curve;
			m_deformExpression = deformExpression;
		}

		public ICurve Curve
		{
			get { return m_curve; }
		}

		public string DeformExpression
		{
			get { return m_deformExpression; }
		}

		public static CurveDeformPattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				ICurve curve = var as ICurve;
				if (curve == null)
					continue;
				string formula = doc.Calculator.GetExpression(curve.Name + ".Points");
				string[] args = PatternHelper.Arguments(formula, "Deform");
				if (args != null && args.Length == 3 && PatternHelper.Mentions(args[2], point.Name))
					list.Add(new CurveDeformPattern(curve, formula));
			}
			return (CurveDeformPattern[])list.ToArray(typeof(CurveDeformPattern));
		}

		public void Update(QuarinoDocument doc)
		{
			string live = PatternHelper.Arguments(m_deformExpression, "Deform")[2];
			PointCollection rest = doc.Calculator.Compute(live) as PointCollection;
			if (rest == null)
				return;
			string formula = "Deform(" + ExpressionCodeForm.GetResultAsCode(m_curve.Points) + ";\r\n"
				+ ExpressionCodeForm.GetResultAsCode(rest) + ";\r\n" + live + "\r\n)";
			PatternHelper.SetExpression(doc.Calculator, m_curve.Name + ".Points", formula);
		}
	}
}
