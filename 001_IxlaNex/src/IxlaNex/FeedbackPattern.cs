using System.Collections;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// A feedback tied to a point. Dragging the point in design mode gives it a new length;
	/// Distance keeps the length it had when the pattern was found, for undo.
	/// </summary>
	public class FeedbackPattern
	{
		private FeedbackElement m_feedback;
		private PointElement m_p1;
		private PointElement m_p2;
		private float m_distance;

		private FeedbackPattern(FeedbackElement feedback, PointElement p1, PointElement p2)
		{
			m_feedback = feedback;
			m_p1 = p1;
			m_p2 = p2;
			m_distance = feedback.Distance;
		}

		public FeedbackElement Feedback
		{
			get { return m_feedback; }
		}

		public float Distance
		{
			get { return m_distance; }
		}

		/// <summary>
		/// The feedbacks whose P1 or P2 expression names the point.
		/// </summary>
		public static FeedbackPattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				FeedbackElement feedback = var as FeedbackElement;
				if (feedback == null)
					continue;
				PointElement p1 = doc.Calculator.Variable(doc.Calculator.GetExpression(feedback.Name + ".P1") ?? "") as PointElement;
				PointElement p2 = doc.Calculator.Variable(doc.Calculator.GetExpression(feedback.Name + ".P2") ?? "") as PointElement;
				if (p1 != null && p2 != null && (p1 == point || p2 == point))
					list.Add(new FeedbackPattern(feedback, p1, p2));
			}
			return (FeedbackPattern[])list.ToArray(typeof(FeedbackPattern));
		}

		public void Update(QuarinoDocument doc)
		{
			m_feedback.Distance = Vecmath.Length(Vecmath.Subtract(m_p2.Pos, m_p1.Pos));
		}
	}
}
