/*
 * Attaches a matrix element to a bone, to two points or to a single point by inserting a new
 * parent matrix whose Offset follows a point and, except for a single point, whose Rotate follows
 * the line between two points. StartAction builds every wizard step but pushes only the
 * attach-type step; each NextClicked handler first calls ResetActionToControl with its own step
 * and then pushes the steps that follow, and the final button runs one of three attach methods.
 * Each attach method records every change in one undo group through a QuarinoHelper, moves the
 * matrix's draw operations under the new matrix and rewrites the old matrix relative to the new
 * one. QuarinoActionsControl must be set before StartAction, and SelectedVariable must name the
 * matrix in the document calculator.
 */
using System;
using IxlaNex;

namespace IxlaNex
{
	/// <summary>
	/// Indeholder informationer om en QuarinoAction, der attacherer elementer til andre elementer.
	/// </summary>
	public class AttachQuarinoAction : IQuarinoAction
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public AttachQuarinoAction()
		{
		}

		/// <summary>
		/// Host control that supplies the application and the step stack.
		/// </summary>
		private QuarinoActionsControl m_actionsControl = null;
		/// <summary>
		/// Name of the matrix being attached, used as the key for calculator lookups and compared
		/// with draw-operation tags.
		/// </summary>
		private string m_selectedVariable = null;

		/// <summary>
		/// Gets or sets the QuarinoActionsControl.
		/// </summary>
		public QuarinoActionsControl QuarinoActionsControl
		{
			get
			{
				return m_actionsControl;
			}
			set
			{
				m_actionsControl = value;
			}
		}

		/// <summary>
		/// Gets or sets the SelectedVariable.
		/// </summary>
		public string SelectedVariable
		{
			get
			{
				return m_selectedVariable;
			}
			set
			{
				m_selectedVariable = value;
			}
		}

		/// <summary>
		/// Method for starting the action.
		/// </summary>
		public void StartAction()
		{
			m_attachTypeStep = new AttachTypeStepControl();
			m_attachTypeStep.NextClicked += new EventHandler(m_attachTypeStep_NextClicked);
			m_actionsControl.PushControl(m_attachTypeStep);

			// The later steps are created now but are pushed only by the handlers below. All of
			// them select from the document calculator, and the bone step accepts only BoneElement
			// variables.
			m_selectBoneStep = new SelectVariableStepControl();
			m_selectBoneStep.SelectVariableText = Language.Quarino.SELECT_BONE;
			m_selectBoneStep.SelectType = typeof(BoneElement);
			m_selectBoneStep.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
			m_selectBoneStep.NextClicked += new EventHandler(m_selectBoneStep_NextClicked);

			m_attachButtonStep = new ButtonStepControl();
			m_attachButtonStep.ButtonText = Language.Quarino.ATTACH;
			m_attachButtonStep.ButtonClicked += new EventHandler(m_attachButtonStep_Click);

			// Both point steps accept only PointElement variables and differ only in their labels,
			// which end in " 1" and " 2".
			m_selectPoint1Step = new SelectVariableStepControl();
			m_selectPoint1Step.SelectVariableText = Language.Quarino.SELECT_POINT + " 1";
			m_selectPoint1Step.SelectType = typeof(PointElement);
			m_selectPoint1Step.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
			m_selectPoint1Step.NextClicked += new EventHandler(m_selectPoint1Step_NextClicked);

			m_selectPoint2Step = new SelectVariableStepControl();
			m_selectPoint2Step.SelectVariableText = Language.Quarino.SELECT_POINT + " 2";
			m_selectPoint2Step.SelectType = typeof(PointElement);
			m_selectPoint2Step.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
			m_selectPoint2Step.NextClicked += new EventHandler(m_selectPoint2Step_NextClicked);
		}

		private AttachTypeStepControl m_attachTypeStep;

		private void m_attachTypeStep_NextClicked(object sender, EventArgs e)
		{
			// Each handler starts from its own step, so choosing a different attach type and
			// pressing Next again builds the following steps anew.
			m_actionsControl.ResetActionToControl(m_attachTypeStep);
			if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.BONE)
			{
				m_selectBoneStep.RefreshData();
				m_actionsControl.PushControl(m_selectBoneStep);
			}
			else if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.POINTS)
			{
				// When a suggestion exists, both point steps are prefilled, point 1's suggestion
				// is excluded from step 2, and step 1, step 2 and the button are all pushed at
				// once. Otherwise only step 1 is pushed, and its handler continues the chain.
				PointElement[] points = GetSuggestControlPoints();
				if (points != null)
				{
					m_selectPoint1Step.RecommendVariable = points[0].Name;
					m_selectPoint2Step.RecommendVariable = points[1].Name;
					m_selectPoint2Step.NotVariable = points[0].Name;
					m_selectPoint1Step.RefreshData();
					m_selectPoint2Step.RefreshData();
					m_actionsControl.PushControl(m_selectPoint1Step);
					m_actionsControl.PushControl(m_selectPoint2Step);
					m_actionsControl.PushControl(m_attachButtonStep);
				}
				else
				{
					m_selectPoint1Step.RecommendVariable = null;
					m_selectPoint2Step.RecommendVariable = null;
					m_selectPoint1Step.RefreshData();
					m_actionsControl.PushControl(m_selectPoint1Step);
				}
			}
			else if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.SINGLE_POINT)
			{
				// A single point needs only step 1; its handler then pushes the button directly.
				m_selectPoint1Step.RefreshData();
				m_actionsControl.PushControl(m_selectPoint1Step);
			}
		}

		private SelectVariableStepControl m_selectBoneStep;

		private void m_selectBoneStep_NextClicked(object sender, EventArgs e)
		{
			// After a bone is chosen, the attach button is the only remaining step.
			m_actionsControl.ResetActionToControl(m_selectBoneStep);
			m_actionsControl.PushControl(m_attachButtonStep);
		}

		private ButtonStepControl m_attachButtonStep;

		private void m_attachButtonStep_Click(object sender, EventArgs e)
		{
			Attach();
		}

		private void Attach()
		{
			// Dispatches on the attach type currently set in the first step, not on the path that
			// was taken to reach the button.
			if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.BONE)
			{
				AttachBone();
			}
			else if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.POINTS)
			{
				AttachTwoPoints();
			}
			else if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.SINGLE_POINT)
			{
				AttachSinglePoint();
			}
		}

		private void AttachBone()
		{
			IQuarino app = m_actionsControl.App;
			// An unknown matrix name ends the action silently, with no message and no undo entry.
			MatrixElement mat = (MatrixElement)app.QuarinoDocument.Calculator[m_selectedVariable];
			if (mat == null)
			{
				return;
			}
			QuarinoDocument doc = app.QuarinoDocument;
			BoneElement bone = (BoneElement)app.QuarinoDocument.Calculator[m_selectBoneStep.SelectedVariable];
			// The bone's end points are read through calculator expressions; for a bone named "b"
			// these are "b.P1" and "b.P2". An exception while computing either one shows an
			// expression error, and a null result shows the setup-bone error; in both cases
			// nothing is changed.
			string p1expr = bone.Name + ".P1";
			string p2expr = bone.Name + ".P2";
			PointElement p1;
			try
			{
				p1 = (PointElement)doc.Calculator.Compute(p1expr);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(Language.Quarino.ONE_OF_THE_BONE_EXPRESSIONS_ARE_NOT_CORRECT + ".", Language.Quarino.ATTACHING_FAILED, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}
			PointElement p2;
			try
			{
				p2 = (PointElement)doc.Calculator.Compute(p2expr);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(Language.Quarino.ONE_OF_THE_BONE_EXPRESSIONS_ARE_NOT_CORRECT + ".", Language.Quarino.ATTACHING_FAILED, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}
			if (p1 == null || p2 == null)
			{
				System.Windows.Forms.MessageBox.Show(Language.Quarino.SETUP_BONE_BEFORE_ATTACHING + ".", Language.Quarino.ATTACHING_FAILED, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}
			UndoSubUndoListAction undoAttach = new UndoSubUndoListAction(Language.Quarino.ATTACH + " '" + mat.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoAttach);
			string newMatrixBoneName = p1.Name;
			// For a matrix named "arm" the new parent is named "armMatrix"; if that name is taken
			// or invalid, the calculator generates a name from "matrix".
			string newMatrixName = mat.Name + "Matrix";
			if (doc.Calculator.Variable(newMatrixName) != null ||
				doc.Calculator.IsValidName(newMatrixName) == false)
			{
				newMatrixName = doc.Calculator.GenerateNewName("matrix");
			}
			IVariable var = new MatrixElement();
			var.Name = newMatrixName;
			helper.AddVariable(var);
			string offsetExpr = newMatrixName + ".Offset";
			// The Offset expression is stored through the helper and also evaluated at once, so
			// the new matrix already holds the correct value before any recalculation. The
			// Reference records that Offset depends on p1.Pos.
			helper.AddExpression(offsetExpr, newMatrixBoneName + ".Pos");
			((MatrixElement)var).Offset = (System.Drawing.PointF)doc.Calculator.Compute(newMatrixBoneName + ".Pos");
			Reference offsetRef = new Reference(var, "Offset", p1, "Pos");
			helper.AddReference(offsetRef);
			string rotateExpr = newMatrixName + ".Rotate";
			string newMatrixBoneBoneName = p2.Name;
			// For bone ends named "a" (P1) and "b" (P2) this gives "Rotate(b.Pos;a.Pos;.Rotate)".
			// It is computed with the new matrix passed as context, and the result is converted to
			// float.
			string rotateExprValue = "Rotate(" + newMatrixBoneBoneName +
				".Pos;" + newMatrixBoneName + ".Pos;.Rotate)";
			// A copy of the matrix is taken before Rotate is set, so ChangedVariable receives both
			// the old and the new state for undo.
			IVariable oldVar = var.Copy();
			((MatrixElement)var).Rotate = System.Convert.ToSingle(doc.Calculator.Compute(rotateExprValue, var));
			helper.ChangedVariable(oldVar, var);
			helper.AddExpression(rotateExpr, rotateExprValue);
			// The current selection is saved and cleared while draw operations are moved, then
			// restored once the moves are done.
			IDrawOperation selectedOp = app.DrawOrderControl.SelectedDrawOperation;
			helper.SelectDrawOperation(null);
			IDrawOperation[] ops =
				(IDrawOperation[])doc.DrawOrderManager.FindDrawOperations(mat);
			// Each draw operation of the old matrix is removed, the new matrix's standard draw
			// operation is inserted at the same index in the same parent, and the old operation is
			// appended inside it (index -1).
			foreach (IDrawOperation op in ops)
			{
				DrawOperationCollection parent = doc.DrawOrderManager.GetParent(op);
				int index = parent.IndexOf(op);
				helper.RemoveDrawOperation(op);
				IDrawOperation parentDrawOp = DrawOrderManager.GetStandardDrawOperation(var);
				helper.AddDrawOperation(parentDrawOp, parent, index);
				helper.AddDrawOperation(op, (DrawOperationCollection)parentDrawOp, -1);
			}
			// The clone keeps Invert from changing the new matrix's own transform. The old matrix
			// becomes the inverse of the new transform multiplied with its previous transform, and
			// GetMatrixInfo turns that result back into element values for CopyFrom.
			System.Drawing.Drawing2D.Matrix newMatrixMatrix =
				((MatrixElement)var).Matrix.Clone();
			newMatrixMatrix.Invert();
			System.Drawing.Drawing2D.Matrix oldMatrixMatrix = mat.Matrix;
			newMatrixMatrix.Multiply(oldMatrixMatrix);
			MatrixElement matrix = MatrixElement.GetMatrixInfo(newMatrixMatrix);
			IVariable oldBone = mat.Copy();
			mat.CopyFrom(matrix);
			helper.ChangedVariable(oldBone, mat);
			helper.SelectDrawOperation(selectedOp);
			helper.Refresh();
			// The undo group is added only after every step has succeeded, and the host is
			// refreshed last.
			app.AddUndo(undoAttach);
			m_actionsControl.RefreshData();
		}

		private void AttachTwoPoints()
		{
			IQuarino app = m_actionsControl.App;
			MatrixElement mat = (MatrixElement)app.QuarinoDocument.Calculator[m_selectedVariable];
			if (mat == null)
			{
				return;
			}
			QuarinoDocument doc = app.QuarinoDocument;
			string p1var = m_selectPoint1Step.SelectedVariable;
			string p2var = m_selectPoint2Step.SelectedVariable;
			// Point 1 is looked up as a variable because the Reference needs the element itself;
			// point 2 is used only by name inside the rotate expression.
			PointElement p1 = (PointElement)doc.Calculator[p1var];
			PointElement p2 = (PointElement)doc.Calculator.Compute(p2var);
			UndoSubUndoListAction undoAttach = new UndoSubUndoListAction(Language.Quarino.ATTACH + " '" + mat.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoAttach);
			string newMatrixName = mat.Name + "Matrix";
			if (doc.Calculator.Variable(newMatrixName) != null ||
				doc.Calculator.IsValidName(newMatrixName) == false)
			{
				newMatrixName = doc.Calculator.GenerateNewName("matrix");
			}
			IVariable var = new MatrixElement();
			var.Name = newMatrixName;
			helper.AddVariable(var);
			string offsetExpr = newMatrixName + ".Offset";
			helper.AddExpression(offsetExpr, p1var + ".Pos");
			((MatrixElement)var).Offset = (System.Drawing.PointF)doc.Calculator.Compute(p1var + ".Pos");
			Reference offsetRef = new Reference(var, "Offset", p1, "Pos");
			helper.AddReference(offsetRef);
			string rotateExpr = newMatrixName + ".Rotate";
			// For chosen points "p" and "q" this gives "Rotate(q.Pos;p.Pos;.Rotate)". The steps
			// that follow match AttachBone.
			string rotateExprValue = "Rotate(" + p2var +
				".Pos;" + p1var + ".Pos;.Rotate)";
			IVariable oldVar = var.Copy();
			((MatrixElement)var).Rotate = System.Convert.ToSingle(doc.Calculator.Compute(rotateExprValue, var));
			helper.ChangedVariable(oldVar, var);
			helper.AddExpression(rotateExpr, rotateExprValue);
			IDrawOperation selectedOp = app.DrawOrderControl.SelectedDrawOperation;
			helper.SelectDrawOperation(null);
			IDrawOperation[] ops =
				(IDrawOperation[])doc.DrawOrderManager.FindDrawOperations(mat);
			foreach (IDrawOperation op in ops)
			{
				DrawOperationCollection parent = doc.DrawOrderManager.GetParent(op);
				int index = parent.IndexOf(op);
				helper.RemoveDrawOperation(op);
				IDrawOperation parentDrawOp = DrawOrderManager.GetStandardDrawOperation(var);
				helper.AddDrawOperation(parentDrawOp, parent, index);
				helper.AddDrawOperation(op, (DrawOperationCollection)parentDrawOp, -1);
			}
			System.Drawing.Drawing2D.Matrix newMatrixMatrix =
				((MatrixElement)var).Matrix.Clone();
			newMatrixMatrix.Invert();
			System.Drawing.Drawing2D.Matrix oldMatrixMatrix = mat.Matrix;
			newMatrixMatrix.Multiply(oldMatrixMatrix);
			MatrixElement matrix = MatrixElement.GetMatrixInfo(newMatrixMatrix);
			IVariable oldBone = mat.Copy();
			mat.CopyFrom(matrix);
			helper.ChangedVariable(oldBone, mat);
			helper.SelectDrawOperation(selectedOp);
			helper.Refresh();
			app.AddUndo(undoAttach);
			m_actionsControl.RefreshData();
		}

		private void AttachSinglePoint()
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;
			MatrixElement mat = (MatrixElement)app.QuarinoDocument.Calculator[m_selectedVariable];
			if (mat == null)
			{
				return;
			}
			// No rotate expression is stored here, so the new matrix keeps the Rotate value a new
			// MatrixElement starts with, and only its Offset follows the point.
			string p1var = m_selectPoint1Step.SelectedVariable;
			PointElement p1 = (PointElement)doc.Calculator[p1var];
			UndoSubUndoListAction undoAttach = new UndoSubUndoListAction(Language.Quarino.ATTACH + " '" + mat.Name + "'");
			QuarinoHelper helper = new QuarinoHelper(app, undoAttach);
			string newMatrixName = mat.Name + "Matrix";
			if (doc.Calculator.Variable(newMatrixName) != null ||
				doc.Calculator.IsValidName(newMatrixName) == false)
			{
				newMatrixName = doc.Calculator.GenerateNewName("matrix");
			}
			IVariable var = new MatrixElement();
			var.Name = newMatrixName;
			helper.AddVariable(var);
			string offsetExpr = newMatrixName + ".Offset";
			helper.AddExpression(offsetExpr, p1var + ".Pos");
			((MatrixElement)var).Offset = (System.Drawing.PointF)doc.Calculator.Compute(p1var + ".Pos");
			Reference offsetRef = new Reference(var, "Offset", p1, "Pos");
			helper.AddReference(offsetRef);
			IDrawOperation selectedOp = app.DrawOrderControl.SelectedDrawOperation;
			helper.SelectDrawOperation(null);
			IDrawOperation[] ops =
				(IDrawOperation[])doc.DrawOrderManager.FindDrawOperations(mat);
			foreach (IDrawOperation op in ops)
			{
				DrawOperationCollection parent = doc.DrawOrderManager.GetParent(op);
				int index = parent.IndexOf(op);
				helper.RemoveDrawOperation(op);
				IDrawOperation parentDrawOp = DrawOrderManager.GetStandardDrawOperation(var);
				helper.AddDrawOperation(parentDrawOp, parent, index);
				helper.AddDrawOperation(op, (DrawOperationCollection)parentDrawOp, -1);
			}
			System.Drawing.Drawing2D.Matrix newMatrixMatrix =
				((MatrixElement)var).Matrix.Clone();
			newMatrixMatrix.Invert();
			System.Drawing.Drawing2D.Matrix oldMatrixMatrix = mat.Matrix;
			newMatrixMatrix.Multiply(oldMatrixMatrix);
			MatrixElement matrix = MatrixElement.GetMatrixInfo(newMatrixMatrix);
			IVariable oldBone = mat.Copy();
			mat.CopyFrom(matrix);
			helper.ChangedVariable(oldBone, mat);
			helper.SelectDrawOperation(selectedOp);
			helper.Refresh();
			app.AddUndo(undoAttach);
			m_actionsControl.RefreshData();
		}

		private void m_selectPoint1Step_NextClicked(object sender, EventArgs e)
		{
			// Single-point attaching goes straight to the button; otherwise step 2 is refreshed so
			// that it excludes point 1's current choice.
			m_actionsControl.ResetActionToControl(m_selectPoint1Step);
			if (m_attachTypeStep.AttachType == AttachTypeStepControl.ATTACH_TYPE.SINGLE_POINT)
			{
				m_actionsControl.PushControl(m_attachButtonStep);
			}
			else
			{
				// The exclusion is set again here because the user may have picked a point other
				// than the suggested one.
				m_selectPoint2Step.NotVariable = m_selectPoint1Step.SelectedVariable;
				m_selectPoint2Step.RefreshData();
				m_actionsControl.PushControl(m_selectPoint2Step);
			}
		}

		private SelectVariableStepControl m_selectPoint1Step = null;
		private SelectVariableStepControl m_selectPoint2Step = null;

		private void m_selectPoint2Step_NextClicked(object sender, EventArgs e)
		{
			// After the second point, only the attach button remains.
			m_actionsControl.ResetActionToControl(m_selectPoint2Step);
			m_actionsControl.PushControl(m_attachButtonStep);
		}

		private PointElement[] GetSuggestControlPoints()
		{
			QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
			IDrawOperation op = m_actionsControl.App.DrawOrderControl.SelectedDrawOperation;
			// A suggestion is made only when the selected draw operation is tagged with the matrix
			// being attached; otherwise null is returned and the user picks points manually.
			if (op == null || op.Tag.Name != m_selectedVariable)
			{
				return null;
			}
			DrawOperationCollection coll = FindControlPointsParent(op, doc);
			System.Collections.ArrayList points = new System.Collections.ArrayList();
			// Collects point elements under the nearest matrix ancestor, excluding the selected
			// operation itself.
			SearchForControlPoints(points, coll, op);
			// filtrerer til tilbage til dem som er inde i punktet
			System.Collections.ArrayList visible = new System.Collections.ArrayList();
			// A point is kept only if drawing the selected operation into a hit-test surface at
			// the point's position records a hit.
			foreach (PointElement p in points)
			{
				TestHitGraphics test = new TestHitGraphics(p.Pos, doc);
				op.Draw(test);
				if (test.Current != null)
				{
					visible.Add(p);
				}
			}
			// At least two hit points are needed; FindFarestPoints chooses the pair, which the
			// caller reads as elements [0] and [1].
			if (visible.Count >= 2)
			{
				return CreateSkeletonAndAttachGraphicsAction.FindFarestPoints(visible);
			}
			return null;
		}

		private void SearchForControlPoints(
			System.Collections.ArrayList points,
			DrawOperationCollection coll,
			IDrawOperation avoid)
		{
			IDrawOperation[] ops = (IDrawOperation[])coll.GetChildren();
			foreach (IDrawOperation childrenDraw in ops)
			{
				// The excluded operation and any matrix draw operation are skipped together with
				// their subtrees; other collections are searched recursively, and their own tag is
				// still tested.
				if (childrenDraw != avoid && childrenDraw is MatrixDrawOperation == false)
				{
					if (childrenDraw is DrawOperationCollection)
					{
						SearchForControlPoints(points, (DrawOperationCollection)childrenDraw, avoid);
					}
					if (childrenDraw.Tag is PointElement)
					{
						points.Add(childrenDraw.Tag);
					}
				}
			}
		}

		/// <summary>
		/// Returnerer stamme kontrolpunkternes parent.
		/// </summary>
		/// <param name="op">Op.</param>
		/// <param name="doc">Doc.</param>
		/// <returns></returns>
		public static DrawOperationCollection FindControlPointsParent(IDrawOperation op, QuarinoDocument doc)
		{
			DrawOrderManager man = doc.DrawOrderManager;
			DrawOperationCollection parent = man.GetParent(op);
			// Walks upward until it reaches a matrix draw operation or the draw order manager
			// itself, which serves as the root collection.
			while (parent is MatrixDrawOperation == false && parent != man)
			{
				parent = man.GetParent(parent);
			}
			return parent;
		}

		/// <summary>
		/// Returns if specific matrix is attached.
		/// </summary>
		/// <param name="mat">Matrix.</param>
		/// <param name="doc">The document.</param>
		/// <returns></returns>
		public static bool IsAttached(MatrixElement mat, QuarinoDocument doc)
		{
			AttachPattern[] ps = AttachPattern.GetAll(doc);
			foreach (AttachPattern p in ps)
			{
				// The check is by reference, so a different MatrixElement instance with the same
				// name does not count as attached.
				if ((object)p.Matrix == (object)mat)
				{
					return true;
				}
			}
			return false;
		}
	}
}
