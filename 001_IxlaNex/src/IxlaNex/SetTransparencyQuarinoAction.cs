/*
 * Sets the alpha of solid fill colors for a chosen variable's draw operations, descending into
 * grouped operations. StartAction pushes a transparency step and a help step onto the actions
 * control. Pressing the step's button runs SetTransparency, which picks the target draw operations
 * and rewrites matching brushes through SubSetTransparency. It records every change in one undo
 * entry. SelectedVariable and QuarinoActionsControl must be set before StartAction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	public class SetTransparencyQuarinoAction : IQuarinoAction
	{
		private string                        m_selectedVariable;
		private QuarinoActionsControl        m_actionsControl;
		private TransparencyStepControl       m_transparencyStep;
		private HelpStepControl			      m_helpStep;

		/// <summary>
		/// True when the variable's standard draw operation is a group or the variable itself is a
		/// fill shape.
		/// </summary>
		public static bool CanSetTransparency(IVariable var)
		{
			if (DrawOrderManager.GetStandardDrawOperation(var) is DrawOperationCollection || var is IFillShape)
			{
				return true;
			}

			return false;
		}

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

		public SetTransparencyQuarinoAction()
		{
		}

		public void StartAction()
		{
			m_transparencyStep = new TransparencyStepControl();
			m_transparencyStep.NextButtonText = Language.Quarino.SET_TRANSPARENCY;

			m_actionsControl.PushControl(m_transparencyStep);
			m_transparencyStep.NextClicked += new EventHandler(m_transparencyStep_NextClicked);
			
			m_helpStep = new HelpStepControl();
			m_helpStep.HelpText = Language.Quarino.SETS_TRANSPARENCY_TO_ALL_SUB_NODES;
			m_actionsControl.PushControl(m_helpStep);
		}
		
		private void m_transparencyStep_NextClicked(object sender, EventArgs e)
		{
			SetTransparency();
		}
		
		private void SetTransparency()
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;

			UndoSubUndoListAction undoAction = new UndoSubUndoListAction(Language.Quarino.SET_TRANSPARENCY + " '" + m_selectedVariable + "'");
			QuarinoHelper quarinoHelper = new QuarinoHelper(app, undoAction);

			IVariable var = doc.Calculator[m_selectedVariable];
			IDrawOperation[] ops = null;
			// The draw operation selected in the draw-order tree decides the targets below and,
			// through whether it is a group, the subChildren flag.
			IDrawOperation op = app.DrawOrderControl.SelectedDrawOperation;
			if (op != null && op.Tag == var)
			{
				// if the selected draw operation uses the same variable as the variable chosen to change color, then only operate on the draw
				// op the user actually chose in the tree.
				ops = new IDrawOperation[1] {op};
			}
			else
			{
				// find all the draw ops using this variable.
				ops = doc.DrawOrderManager.FindDrawOperations(var);
			}
			
			// subChildren is true only when the tree's selected draw operation is a group,
			// whichever branch chose the targets.
			SubSetTransparency(app, ops, undoAction, op is DrawOperationCollection, quarinoHelper);
			
			// Refresh runs after all brushes have changed, and the undo list is added to the app
			// once, after all its sub-changes are recorded.
			quarinoHelper.Refresh();
			app.AddUndo(undoAction);
		}

		private void SubSetTransparency(IQuarino app, IDrawOperation[] children, UndoSubUndoListAction undoAction, bool subChildren,
			                            QuarinoHelper quarinoHelper)
		{
			float transparencyFactor = m_transparencyStep.TransparencyFactor;      // [0..1]
			// Example: a factor of 0 gives alpha 255 (opaque), 0.25 gives (int)191.25 = 191, and 1
			// gives 0.
			int alpha = (int) ((1.0f-transparencyFactor) * 255);
			foreach (IDrawOperation op in children)
			{
				if (op.Tag is IFillShape)
				{
					// show shapes that might have solid colors
					IFillShape fillShape = (IFillShape) op.Tag;
					// When the shape's Brush is bound by a reference, the source BrushElement is
					// rewritten instead of the shape's own brush.
					Reference colorReference = app.QuarinoDocument.ReferenceManager.GetReference(fillShape, "Brush");
					if (colorReference != null)
					{
						IVariable fromVar = colorReference.FromElement;
						if (fromVar is BrushElement)
						{
							if (((BrushElement) fromVar).Brush is QuarinoSolidBrush)
							{
								BrushElement brushElement = (BrushElement) fromVar;

								QuarinoSolidBrush solidBrush = (QuarinoSolidBrush) brushElement.Brush;
								Color c = solidBrush.Color;
								// With subChildren set, only colors at alpha 255, 127 or 63
								// change, so other alphas inside a group keep their value. Without
								// it, every solid brush changes.
								if (!subChildren || c.A == 255 || c.A == 63 || c.A == 127) // user set these colors
								{
									// Only alpha changes here; R, G and B are kept.
									Color c2 = Color.FromArgb(alpha, c.R, c.G, c.B);
									// The copy taken before the change gives quarinoHelper the
									// before and after values for the undo entry.
									IVariable oldValue = brushElement.Copy();
									brushElement.Brush = new QuarinoSolidBrush(c2);
									quarinoHelper.ChangedVariable(oldValue, brushElement);										
								}
							}
						}
					}
					else if (fillShape.Brush is QuarinoSolidBrush)
					{
						QuarinoSolidBrush solidBrush = (QuarinoSolidBrush) fillShape.Brush;
						Color c = solidBrush.Color;
						// Same alpha filter as the referenced-brush branch, applied to the shape's
						// own brush.
						if (!subChildren || c.A == 255 || c.A == 63 || c.A == 127)       // user set these colors
						{
							Color c2 = Color.FromArgb(alpha, c.R, c.G, c.B);
							IVariable oldValue = op.Tag.Copy();
							fillShape.Brush = new QuarinoSolidBrush(c2);
							quarinoHelper.ChangedVariable(oldValue, op.Tag);						
						}
					}
				}

				// recurse down the group current op, always copying down transparency, just in case there is no natural RGB to alpha
				if (op is DrawOperationCollection)
				{
					DrawOperationCollection doc = (DrawOperationCollection) op;
					// The same subChildren flag is passed down, so the alpha filter applies at
					// every depth of nested groups.
					SubSetTransparency(app, doc.GetChildren(), undoAction, subChildren, quarinoHelper);
				}
			}
		}
	}
}
