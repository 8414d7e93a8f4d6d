/*
 * Mirrors the selected variable across an axis through the origin. StartAction shows a
 * FlipTypeStepControl in the actions control and subscribes to its NextClicked event. When that
 * event fires, Flip looks the variable up by name in the document's calculator and passes it to
 * one of four type-specific methods. Each of those methods copies the variable, negates
 * coordinates on the live object, and reports the old and new states to a QuarinoHelper, which
 * collects sub-undos into one UndoSubUndoListAction. The method then refreshes and registers that
 * action with the app. QuarinoActionsControl and SelectedVariable must be set before StartAction.
 */
using System;
using System.Drawing;
using ExpressionLib;

using IxlaNex;
using System.Windows.Forms;

namespace IxlaNex
{
	public class FlipQuarinoAction : IQuarinoAction
	{
		private QuarinoActionsControl m_actionsControl;
		private string m_selectedVariable;

		private FlipTypeStepControl m_flipTypeStep;

		public FlipQuarinoAction()
		{
		}

		/// <summary>
		/// Returns true for point shapes, lines and the listed ellipse, rectangle, text and matrix
		/// element types, and false for any other variable.
		/// </summary>
		public static bool CanPerformActionOnVariable(IVariable variable)
		{
			if (variable is PointShape)
				return true;
			else if (variable is EllipseElement ||
				variable is EllipseBorderElement ||
				variable is RectangleElement ||
				variable is RectangleBorderElement ||
				variable is TextElement ||
				variable is MatrixElement)
				return true;
			else if (variable is ILine)
				return true;
			return false;
		}

		public QuarinoActionsControl QuarinoActionsControl
		{
			get { return m_actionsControl; }
			set { m_actionsControl = value; }
		}

		public string SelectedVariable
		{
			get { return m_selectedVariable; }
			set { m_selectedVariable = value; }
		}

		public void StartAction()
		{
			// A new step control is made on every start, so FlipType reads the choice the user
			// makes on this control.
			m_flipTypeStep = new FlipTypeStepControl();
			m_flipTypeStep.NextButtonText = Language.Quarino.FLIP;
			m_actionsControl.PushControl(m_flipTypeStep);
			// The step's button is relabelled FLIP, so a single click runs Flip.
			m_flipTypeStep.NextClicked += new EventHandler(m_flipTypeStep_NextClicked);
		}

		private void m_flipTypeStep_NextClicked(object sender, EventArgs e)
		{
			Flip();
		}

		private void Flip()
		{
			// The lookup happens at click time, so the current state of the variable is flipped.
			// PointShape is tested first. A variable matching none of the four branches is left
			// unchanged and no undo is added.
			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			if (var is PointShape)
				FlipPointShape(var);
			else if (var is IRectangle)
				FlipRectangle(var);
			else if (var is ILine)
				FlipLine(var);
			else if (var is MatrixElement)
				FlipMatrix(var);
		}

		/// <summary>
		/// Builds a mirror scale, (-1,1) for horizontal or (1,-1) for vertical, and inverts it. It
		/// multiplies that inverse and then the element's current matrix into an identity matrix,
		/// using Matrix.Multiply's default prepend order. GetMatrixInfo turns the product back into
		/// element settings, and CopyFrom writes those settings into the same object.
		/// </summary>
		private void FlipMatrix(IVariable var)
		{
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.FLIP + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);

			// The copy is taken before any change so the helper receives the before state for
			// undo.
			IVariable oldVar = var.Copy();
			MatrixElement matrix = (MatrixElement)var;

			MatrixElement flipMatrix = new MatrixElement();
			if (m_flipTypeStep.FlipType == FlipTypeStepControl.FLIP_TYPE.HORIZONTAL)
				flipMatrix.Scale = new PointF(-1, 1);
			else
				flipMatrix.Scale = new PointF(1, -1);

			System.Drawing.Drawing2D.Matrix mat = new System.Drawing.Drawing2D.Matrix();
			System.Drawing.Drawing2D.Matrix t = flipMatrix.Matrix.Clone();
			t.Invert();
			mat.Multiply(t);
			mat.Multiply(matrix.Matrix);

			MatrixElement ele = MatrixElement.GetMatrixInfo(mat);
			matrix.CopyFrom(ele);

			helper.ChangedVariable(oldVar, var);
			helper.Refresh();
			m_actionsControl.App.AddUndo(undoAction);
		}

		private void FlipLine(IVariable var)
		{
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.FLIP + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);

			IVariable oldVar = var.Copy();
			ILine line = (ILine) var;

			if (m_flipTypeStep.FlipType == FlipTypeStepControl.FLIP_TYPE.HORIZONTAL)
			{
				// A horizontal flip negates X on both endpoints, so (3,2) becomes (-3,2); Y is
				// kept.
				line.FromPoint = new PointF(-line.FromPoint.X, line.FromPoint.Y);
				line.ToPoint = new PointF(-line.ToPoint.X, line.ToPoint.Y);
			}
			else
			{
				line.FromPoint = new PointF(line.FromPoint.X, -line.FromPoint.Y);
				line.ToPoint = new PointF(line.ToPoint.X, -line.ToPoint.Y);
			}

			helper.ChangedVariable(oldVar, var);
			helper.Refresh();
			m_actionsControl.App.AddUndo(undoAction);
		}

		private void FlipRectangle(IVariable var)
		{
			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.FLIP + " '" + m_selectedVariable + "'");
			QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);

			IVariable oldVar = var.Copy();
			IRectangle rect = (IRectangle)var;

			if (m_flipTypeStep.FlipType == FlipTypeStepControl.FLIP_TYPE.HORIZONTAL)
				rect.Rectangle = new RectangleF(-rect.Rectangle.X, rect.Rectangle.Y, -rect.Rectangle.Width, rect.Rectangle.Height);
			else
				rect.Rectangle = new RectangleF(rect.Rectangle.X, -rect.Rectangle.Y, rect.Rectangle.Width, -rect.Rectangle.Height);

			helper.ChangedVariable(oldVar, var);
			helper.Refresh();
			m_actionsControl.App.AddUndo(undoAction);
		}

        private void FlipPointShape(IVariable var)
        {
            UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.FLIP + " '" + m_selectedVariable + "'");
            QuarinoHelper helper = new QuarinoHelper(m_actionsControl.App, undoAction);

            IVariable oldVar = var.Copy();
            PointShape shape = (PointShape)var;
            // The collection is changed in place through its indexer. PointF is a struct, so each
            // entry is replaced with a new value rather than edited.
            PointCollection points = shape.Points;

            if (m_flipTypeStep.FlipType == FlipTypeStepControl.FLIP_TYPE.HORIZONTAL)
                for (int i = 0; i < points.Count; i++)
                {
                    PointF p = points[i];
                    points[i] = new PointF(-p.X, p.Y);
                }
            else
                for (int i = 0; i < points.Count; i++)
                {
                    PointF p = points[i];
                    points[i] = new PointF(p.X, -p.Y);
                }

            // This closes the same way as the other three methods: report the change, refresh,
            // then register the undo.
            helper.ChangedVariable(oldVar, var);
            helper.Refresh();
            m_actionsControl.App.AddUndo(undoAction);
        }
    }
}
