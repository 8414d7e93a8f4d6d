/*
 * Clears the contents of a selected group draw operation, either by deleting its children (HIDE)
 * or by moving them out beside the group (UNPARENT). StartAction shows the clear-type step only
 * when the tree selection belongs to the selected variable and keeps that draw operation;
 * otherwise a help step is shown and Clear is never reached. Clear records all changes in one undo
 * entry.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace IxlaNex
{
	public class ClearQuarinoAction : IQuarinoAction
	{
		private string m_selectedVariable;

		private QuarinoActionsControl m_actionsControl;

		// windows controls
		private ClearTypeStepControl			m_clearStep;
		private HelpStepControl					m_helpStep;

		/// <summary>
		/// Set by StartAction only when the clear step is shown.
		/// </summary>
		private IDrawOperation m_drawOp;

		public ClearQuarinoAction()
		{

		}

		/// <summary>
		/// True unless some draw operation of the variable is a non-empty collection; a variable
		/// with no draw operations counts as empty.
		/// </summary>
		public static bool IsEmpty(IVariable var, QuarinoDocument doc)
		{
			IDrawOperation[] children = doc.DrawOrderManager.FindDrawOperations(var);
			bool isEmpty = true;
			foreach(IDrawOperation op in children)
			{
				if(op is DrawOperationCollection)
				{
					DrawOperationCollection coll = (DrawOperationCollection)op;
					if(coll.Count != 0)
					{
						isEmpty = false;
						break;
					}
				}
			}
			return isEmpty;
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
			IQuarino app = m_actionsControl.App;
			IDrawOperation drawOp = app.DrawOrderControl.SelectedDrawOperation;
			
			m_clearStep = new ClearTypeStepControl();
			m_clearStep.NextButtonText = Language.Quarino.CLEAR;
			m_clearStep.NextClicked +=new EventHandler(m_clearStep_ButtonClicked);
			// The clear step is offered only when the tree selection is this variable's draw
			// operation. Clear uses the selection kept here.
			if(drawOp != null && drawOp.Tag.Name == m_selectedVariable)
			{
				m_drawOp = drawOp;
				m_actionsControl.PushControl(m_clearStep);
			}
			else
			{
				m_helpStep = new HelpStepControl();
				m_helpStep.HelpText = Language.Quarino.SELECT_THE_VARIABLE_UNDER_DRAW_ELEMENTS;
				m_actionsControl.PushControl(m_helpStep);
			}
		}

		private void m_clearStep_ButtonClicked(object sender, EventArgs e)
		{
			Clear();
		}

		private void Clear()
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument doc = app.QuarinoDocument;
			IDrawOperation selectedDrawOp = m_drawOp;
			// The kept draw operation must be a collection, or this cast throws.
			DrawOperationCollection groupQuariNop = (DrawOperationCollection) selectedDrawOp;

			if(m_clearStep.ClearType == ClearTypeStepControl.CLEAR_TYPE.HIDE)
			{
				UndoSubUndoListAction undoList = new UndoSubUndoListAction
					(Language.Quarino.CLEAR + " '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undoList);

				IDrawOperation[] children = groupQuariNop.GetChildren();
				foreach(IDrawOperation child in children)
				{
					helper.RemoveDrawOperation(child);
				}

				helper.Refresh();
				app.AddUndo(undoList);
			}
			else
			{
				DrawOperationCollection parentCollection = doc.DrawOrderManager.GetParent(selectedDrawOp);
				
				// A parent tree node is built only when the group is not directly under the root
				// draw order manager; otherwise it stays null.
				TreeNode parentNode = null;
				if(parentCollection != doc.DrawOrderManager)
				{
					parentNode = new TreeNode(((IDrawOperation) parentCollection).Tag.Name);
					parentNode.Tag = parentCollection;
				}

				// Mirrors parent, group and children as TreeNodes, each tagged with its draw
				// operation, for DrawOrderControl.TransformDrawOperation.
				TreeNode rootNode = new TreeNode(selectedDrawOp.Tag.Name);
				rootNode.Tag = selectedDrawOp;
				IDrawOperation[] children = groupQuariNop.GetChildren();
				foreach(IDrawOperation child in children)
				{
					TreeNode childNode = new TreeNode(child.Tag.Name);
					childNode.Tag = child;
					rootNode.Nodes.Add(childNode);
				}
				if(parentNode != null)
				{
					parentNode.Nodes.Add(rootNode);
				}

				UndoSubUndoListAction undoList = new UndoSubUndoListAction
					(Language.Quarino.CLEAR + " '" + m_selectedVariable + "'");
				QuarinoHelper helper = new QuarinoHelper(app, undoList);

				int index = parentCollection.IndexOf(selectedDrawOp);
				
				// One table is shared across all children passed to TransformDrawOperation.
				Hashtable newNameHash = new Hashtable();
				int len = children.Length;
				// Walking backwards while always inserting at index + 1 keeps the original order:
				// with children A, B, C and the group at 2, C goes to 3, then B to 3 and A to 3,
				// giving A, B, C at 3 to 5.
				for(int i = len - 1; i >= 0; i--)
				{
					IDrawOperation child = children[i];
					DrawOrderControl.TransformDrawOperation(child, rootNode, parentNode, undoList, app, newNameHash);
					helper.RemoveDrawOperation(child);
					// The copy is made after the transform and removal, and the copy is what gets
					// inserted.
					IDrawOperation newChild = child.Copy(doc.Calculator);
					helper.AddDrawOperation(newChild, parentCollection, index + 1);
				}

				helper.Refresh();
				app.AddUndo(undoList);
			}
			m_actionsControl.AddVariable(m_selectedVariable);
		}
	}
}
