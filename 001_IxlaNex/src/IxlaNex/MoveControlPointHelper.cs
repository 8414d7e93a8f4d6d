/*
 * Carries a dragged control point through a drag. StartDrag asks seven pattern types which of
 * their patterns involve the point and keeps the arrays. Update then reapplies every stored
 * pattern to the document, and AddUndoAction records their changes. StartDrag must run first: the
 * arrays stay null until then, and the foreach loops in Update and AddUndoAction would throw.
 */
namespace IxlaNex
{
	public class MoveControlPointHelper
	{
		/// <summary>
		/// The point being dragged, fixed at construction and used as the key for every pattern
		/// analysis.
		/// </summary>
		PointElement m_mouseOverPoint;
		QuarinoDocument m_doc;

		AttachPattern[] m_attachPatterns;
		RigidPattern[] m_rigidPatterns;
		RopePattern[] m_ropePatterns;
		FeedbackPattern[] m_feedbackPatterns;
		BonePattern[] m_bonePatterns;
		DeformPattern[] m_deformPatterns;
		CurveDeformPattern[] m_curveDeformPatterns;

		public MoveControlPointHelper(PointElement dragPoint, QuarinoDocument doc)
		{
			m_mouseOverPoint = dragPoint;
			m_doc = doc;
		}

		/// <summary>
		/// Fills all seven arrays from the document's current state, so patterns created after this
		/// call are not tracked during the drag.
		/// </summary>
		public void StartDrag()
		{

			QuarinoDocument doc = m_doc;

			m_attachPatterns = AttachPattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_rigidPatterns = RigidPattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_ropePatterns = RopePattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_feedbackPatterns = FeedbackPattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_bonePatterns = BonePattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_deformPatterns = DeformPattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
			m_curveDeformPatterns = CurveDeformPattern.AnalyzeByControlPoint(m_mouseOverPoint, doc);
		}

		/// <summary>
		/// Runs the pattern kinds in a fixed order: attach, rigid, rope, feedback, bone, deform,
		/// then curve deform. Each pattern sees the document as left by the ones before it.
		/// </summary>
		public void Update()
		{
			QuarinoDocument doc = m_doc;

			foreach (AttachPattern p in m_attachPatterns)
				p.Update(doc);

			foreach (RigidPattern p in m_rigidPatterns)
				p.Update(doc);

			foreach (RopePattern pattern in m_ropePatterns)
				pattern.Update(doc);

			foreach (FeedbackPattern p in m_feedbackPatterns)
				p.Update(doc);

			foreach (BonePattern p in m_bonePatterns)
				p.Update(doc);

			foreach (DeformPattern p in m_deformPatterns)
				p.Update(doc);

			foreach (CurveDeformPattern p in m_curveDeformPatterns)
				p.Update(doc);
		}

		/// <summary>
		/// Attach patterns add their own undo operations. The other kinds build sub-undos here from
		/// the expressions or distances their patterns hold.
		/// </summary>
		public void AddUndoAction(IBaseApp app, UndoSubUndoListAction undoAction)
		{
			foreach (AttachPattern p in m_attachPatterns)
				p.AddUndoOperation(undoAction, m_doc, app);

			// Expression based undo 
			foreach (RigidPattern p in m_rigidPatterns)
			{
				RigidElement e = p.Rigid;

				// ControlPoints
				string key = e.Name + ".ControlPoints";
				// Pairs the calculator's current expression for the key with the expression the
				// pattern holds. The key is the element's name plus a property name, for example a
				// rigid element named R1 gives R1.ControlPoints.
				undoAction.AddSubUndo( new AddExpressionSubUndo(
					app, key, m_doc.Calculator.GetExpression(key), p.ControlPointsExpression));

				// StartPositions
				key = e.Name + ".StartPositions";
				undoAction.AddSubUndo(new AddExpressionSubUndo(
					app, key, m_doc.Calculator.GetExpression(key), p.StartPositionsExpression));
			 }
			
				foreach (RopePattern p in m_ropePatterns)
				{
					RopeElement e = p.Rope;

					// ControlPoints
					string key = e.Name + ".ControlPoints";
					undoAction.AddSubUndo( new AddExpressionSubUndo(
						app, key, m_doc.Calculator.GetExpression(key), p.ControlPointsExpression));

					key = e.Name + ".StartPosition";
					undoAction.AddSubUndo( new AddExpressionSubUndo(
						app, key, m_doc.Calculator.GetExpression(key), p.StartPositionsExpression));
				}

				foreach (FeedbackPattern p in m_feedbackPatterns)
				{
					FeedbackElement feedback = p.Feedback;
					// One copy carries the pattern's Distance and a second plain copy of the
					// element is passed alongside it, so the sub-undo holds both values of the
					// variable.
					FeedbackElement modification = (FeedbackElement)  feedback.Copy();
					modification.Distance = p.Distance;
					undoAction.AddSubUndo( new ChangeVariableSubUndo(app, 
						modification , feedback.Copy() ));
				}

				foreach (BonePattern p in m_bonePatterns)
				{
					BoneElement bone = p.Bone;
					BoneElement modification = (BoneElement) bone.Copy();
					modification.Distance = p.Distance;
					undoAction.AddSubUndo( new ChangeVariableSubUndo(app, 
						modification, bone.Copy()) );
				}
			
				foreach (DeformPattern p in m_deformPatterns)
				{
					DeformElement deform = p.Deform;

					// Deform patterns record only the BasePoints expression.
					string key = deform.Name + ".BasePoints";
					undoAction.AddSubUndo( new AddExpressionSubUndo(
						app, key, m_doc.Calculator.GetExpression(key), p.BasePointsExpression));
				}

				foreach (CurveDeformPattern p in m_curveDeformPatterns)
				{
					ICurve curve = p.Curve;
					// Curve deform patterns record the Points expression of the curve they
					// reference.
					string key = curve.Name + ".Points";
					undoAction.AddSubUndo(new AddExpressionSubUndo(
						app, key, m_doc.Calculator.GetExpression(key), p.DeformExpression));
				}
		}

	}
}
